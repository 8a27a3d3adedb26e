/*
 * Plain value types that carry game data: a player's lobby state, end-of-game statistics,
 * per-opponent vote and drink tallies, and a player's part in a single event. Each constructor
 * only copies its arguments into fields and does no checks or derived work. Because these are
 * structs, assigning one copies its fields, but PlayerStats holds a List by reference, so copies
 * share it.
 */
using System.Collections.Generic;
using UnityEngine;
public struct PlayerData
{
    /// <summary>
    /// Copies each argument into the field of the matching name, one to one.
    /// </summary>
    public PlayerData(string _playerName, uint _playerId, bool _isReady, Vector3 _playerPos, string _placeholderQ, string _placeholder8, bool _isLady)//For creating a player
    {
        playerName = _playerName;
        playerId = _playerId;
        isReady = _isReady;
        playerPos = _playerPos;
        placeholderQ = _placeholderQ;
        placeholder8 = _placeholder8;
        isLady = _isLady;
    }
    public string playerName;
    public uint playerId;
    public bool isReady;
    public Vector3 playerPos;
    public string placeholderQ;
    public string placeholder8;
    public bool isLady;
}
public struct PlayerStats
{

    public PlayerStats(
        string _playerName,
        string _title,
        uint _id,
        int _drinks,
        int _drinksGiven,
        int _drinksReceived,
        int _drinksAsLady,
        int _roundsAsLady,
        int _rulesBroken,
        int _timesSnitched,
        int _votesReceived,
        uint _nemesis,
        uint _target,
        List<Interaction> _interactions//So we can know who had the strongest emotional impact on us
        )
    {
        playerName = _playerName;
        title = _title;
        playerId = _id;
        totalDrinks = _drinks;
        drinksGiven = _drinksGiven;
        drinksReceived = _drinksReceived;
        drinksAsLady = _drinksAsLady;
        roundsAsLady = _roundsAsLady;
        rulesBroken = _rulesBroken;
        timesSnitched = _timesSnitched;
        votesReceived = _votesReceived;
        target = _target;
        nemesis = _nemesis;
        interactions = _interactions;
        // These four fields have no parameters, so they start at 0 here. In C# before version 11,
        // a struct constructor that leaves any field unassigned does not compile.
        mostVotesFrom = 0;
        mostVotesTo = 0;
        mostDrinksFrom = 0;
        mostDrinksTo = 0;
    }
    public string playerName;
    public string title;
    public uint playerId;
    public int totalDrinks;
    public int drinksGiven;
    public int drinksReceived;
    public int drinksAsLady;
    public int roundsAsLady;
    public int rulesBroken;
    public int timesSnitched;
    public int votesReceived;
    public uint nemesis;
    public uint target;
    /// <summary>
    /// Copying a PlayerStats copies only this reference, so every copy reads and changes the same
    /// list. The field is null if null was passed in.
    /// </summary>
    public List<Interaction> interactions;//Each player that we interacted with
    public uint mostVotesFrom;//This is the person that gave us the most votes
    public uint mostDrinksFrom;
    public uint mostVotesTo;
    public uint mostDrinksTo;
}
public struct Interaction
{
    /// <summary>
    /// Counts are stored exactly as passed. Nothing checks that the two ids differ or that the
    /// counts are non-negative.
    /// </summary>
    public Interaction(//Should be used on the recieving end
        uint _playerId,
        uint _enemyId,
        int _votesReceived,
        int _votesGiven,
        int _drinksReceived,
        int _drinksGiven
        )
    {
        playerId = _playerId;
        enemyId = _enemyId;
        votesReceived = _votesReceived;
        votesGiven = _votesGiven;
        drinksReceived = _drinksReceived;
        drinksGiven = _drinksGiven;
    }
    public uint playerId;
    public uint enemyId;
    public int votesReceived;
    public int votesGiven;
    public int drinksReceived;
    public int drinksGiven;
}
public struct EventPlayerInfo
{
    /// <summary>
    /// The optional parameters let a caller give only name, id, completion and suit. For example,
    /// EventPlayerInfo("A", 3, false, "S") gives targetPlayer 0, votesReceived 0 and agreed false,
    /// the same as passing those values explicitly.
    /// </summary>
    public EventPlayerInfo(string _playerName, uint _playerId, bool _completed, string _suit, uint _targetPlayer = 0, int _votesReceived = 0, bool _agreed = false)
    {
        playerName = _playerName;
        playerId = _playerId;
        completed = _completed;
        suit = _suit;
        targetPlayer = _targetPlayer;
        votesReceived = _votesReceived;
        agreed = _agreed;
    }
    public string playerName;
    public uint playerId;
    public bool completed;
    public string suit;
    public uint targetPlayer;
    public int votesReceived;
    public bool agreed;
}
