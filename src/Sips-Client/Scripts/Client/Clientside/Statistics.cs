/*
 * Keeps a per-player statistics table for one game. The table is built from the lobby's player
 * list, changed through update calls keyed by strings, and turned into titles and rival summaries
 * when it is read. InitializeStatistics must run first: it creates one PlayerStats per lobby
 * player, and each one holds an interaction entry for every lobby player. UpdateStats adds to a
 * player's own counters, while UpdateInteractions adds to the paired entries on both the giver's
 * and the receiver's side. GetPlayerStatistics then runs ResolveTitles over the counters and
 * ResolveInteractions over the paired entries, writes the results back into the same list and
 * returns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;

/// <summary>
/// Entries are addressed by playerId everywhere. Each lookup scans the whole list and acts on every
/// matching entry instead of stopping at the first.
/// </summary>
public class Statistics : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by InitializeStatistics. Unity's overloaded null check treats a destroyed
    /// UILobby as missing, so that case also triggers a new search.
    /// </summary>
    private UILobby lobby;
    /// <summary>
    /// Filled only by InitializeStatistics, in lobby.playerList order. That order decides every tie
    /// in ResolveTitles and ResolveInteractions, because First returns the earliest matching entry.
    /// </summary>
    private List<PlayerStats> playerStatList = new List<PlayerStats>();
    public void InitializeStatistics()
    {
        // If FindObjectOfType finds no UILobby, lobby stays null and the loop below throws a
        // NullReferenceException when it reads playerList.
        if(!lobby)
        {
            lobby = FindObjectOfType<UILobby>();
        }
        foreach(PlayerData player in lobby.playerList)
        {
            // Each player gets a fresh list, so later changes to one player's interactions never
            // show up in another player's entry.
            List<Interaction> interactions = new List<Interaction>();
            // The inner loop walks the same player list, so every player also gets an entry whose
            // enemyId is their own id. With three players, each list has three entries.
            foreach(PlayerData enemy in lobby.playerList)
                interactions.Add(new Interaction { enemyId = enemy.playerId, votesReceived = 0, votesGiven = 0, drinksReceived = 0, drinksGiven = 0 });
            // Every player starts as " the Average Joe". ResolveTitles compares against that exact
            // string, leading space included, to decide who is still free to get a title. The six
            // id fields start at 12345 and keep it until ResolveInteractions overwrites them.
            playerStatList.Add(new PlayerStats { playerName = player.playerName, playerId = player.playerId, title = " the Average Joe", totalDrinks = 0, drinksGiven = 0, drinksReceived = 0, drinksAsLady = 0, roundsAsLady = 0, rulesBroken = 0, timesSnitched = 0, votesReceived = 0, 
                    nemesis = 12345, target = 12345, interactions = interactions, mostVotesFrom = 12345, mostDrinksFrom = 12345, mostVotesTo = 12345, mostDrinksTo = 12345 });
        }
    }

    /// <summary>
    /// Adds valueAdded to one named counter of each entry whose playerId matches. The value may be
    /// negative. For example, an entry with totalDrinks 2 called with (id, "totalDrinks", 3) ends
    /// with 5.
    /// </summary>
    public void UpdateStats(uint playerId, string stat, int valueAdded)
    {
        for(int i = 0; i < playerStatList.Count; ++i)
        {
            // A null stat or a name matching none of the case labels leaves the entry untouched.
            // The labels are compared case-sensitively, so "TotalDrinks" does nothing.
            if(playerStatList[i].playerId == playerId && stat != null)
            {
                switch(stat)
                {
                    case "drinksAsLady":
                        // Each case builds a replacement entry that copies every field but one and
                        // stores it back at index i. Any field added to PlayerStats must be copied
                        // in every one of these initializers (and in UpdateTitle and
                        // ResolveInteractions), or it is reset to its default value on the next
                        // update.
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady + valueAdded, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "totalDrinks":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks + valueAdded, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "drinksGiven":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven + valueAdded, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "drinksReceived":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived + valueAdded, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "roundsAsLady":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady + valueAdded, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "rulesBroken":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken + valueAdded, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "timesSnitched":
                        playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                                roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched + valueAdded, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                                interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
                        break;
                    case "votesReceived":
                        // Same effect as the other cases, done by reading the entry, raising
                        // votesReceived and storing the result back at index i.
                        PlayerStats stats = playerStatList[i];
                        stats.votesReceived += valueAdded;
                        playerStatList[i] = stats;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Records one directed exchange on both sides. The giver's entry for targetId gets the given
    /// count, and the target's entry for playerId gets the received count. Only "giveDrinks" and
    /// "giveVotes" are handled, and any other type changes nothing. The per-player totals such as
    /// drinksGiven and votesReceived are not touched here and must still be fed through
    /// UpdateStats.
    /// </summary>
    public void UpdateInteractions(uint playerId, uint targetId, string type, int amount)
    {
        switch(type)
        {
            case "giveDrinks":
                for(int i = 0; i < playerStatList.Count; ++i)
                {
                    // The giver check and the receiver check are separate ifs. When playerId
                    // equals targetId, the same self entry therefore gets both the given and the
                    // received amount.
                    if(playerStatList[i].playerId == playerId) //the person giving
                    {
                        for(int j = 0; j < playerStatList[i].interactions.Count; ++j)
                        {
                            if(playerStatList[i].interactions[j].enemyId == targetId)
                            {
                                // For example, player 1 giving 2 drinks to player 2 adds 2 to
                                // drinksGiven in player 1's entry for enemy 2, and 2 to
                                // drinksReceived in player 2's entry for enemy 1. The change is
                                // made inside the player's interactions list, so the PlayerStats
                                // entry itself is not rebuilt.
                                playerStatList[i].interactions[j] = new Interaction { enemyId = playerStatList[i].interactions[j].enemyId, votesReceived = playerStatList[i].interactions[j].votesReceived, votesGiven = playerStatList[i].interactions[j].votesGiven, 
                                        drinksReceived = playerStatList[i].interactions[j].drinksReceived, drinksGiven = playerStatList[i].interactions[j].drinksGiven + amount };
                            }
                        }
                    }
                    if(playerStatList[i].playerId == targetId) //the person receiving
                    {
                        for(int j = 0; j < playerStatList[i].interactions.Count; ++j)
                        {
                            // The receiver side is looked up by the giver's id, not the target's,
                            // so the two sides stay mirror images of each other.
                            if(playerStatList[i].interactions[j].enemyId == playerId)
                            {
                                playerStatList[i].interactions[j] = new Interaction { enemyId = playerStatList[i].interactions[j].enemyId, votesReceived = playerStatList[i].interactions[j].votesReceived, votesGiven = playerStatList[i].interactions[j].votesGiven, 
                                        drinksReceived = playerStatList[i].interactions[j].drinksReceived + amount, drinksGiven = playerStatList[i].interactions[j].drinksGiven };
                            }
                        }
                    }
                }
                break;
            case "giveVotes":
                // Same two-sided walk as giveDrinks, but it moves votesGiven on the giver's side
                // and votesReceived on the target's side.
                for(int i = 0; i < playerStatList.Count; ++i)
                {
                    if(playerStatList[i].playerId == playerId) //the person giving
                    {
                        for(int j = 0; j < playerStatList[i].interactions.Count; ++j)
                        {
                            if(playerStatList[i].interactions[j].enemyId == targetId)
                            {
                                playerStatList[i].interactions[j] = new Interaction { enemyId = playerStatList[i].interactions[j].enemyId, votesReceived = playerStatList[i].interactions[j].votesReceived, votesGiven = playerStatList[i].interactions[j].votesGiven + amount, 
                                        drinksReceived = playerStatList[i].interactions[j].drinksReceived, drinksGiven = playerStatList[i].interactions[j].drinksGiven };
                            }
                        }
                    }
                    if(playerStatList[i].playerId == targetId) //the person receiving
                    {
                        for(int j = 0; j < playerStatList[i].interactions.Count; ++j)
                        {
                            if(playerStatList[i].interactions[j].enemyId == playerId)
                            {
                                playerStatList[i].interactions[j] = new Interaction { enemyId = playerStatList[i].interactions[j].enemyId, votesReceived = playerStatList[i].interactions[j].votesReceived + amount, votesGiven = playerStatList[i].interactions[j].votesGiven, 
                                        drinksReceived = playerStatList[i].interactions[j].drinksReceived, drinksGiven = playerStatList[i].interactions[j].drinksGiven };
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Assigns titles in a fixed priority order. Each title goes to the first entry, in list order,
    /// that holds the highest value of one counter (the lowest, for Sober). Drunk is always
    /// assigned. Each later title is assigned only if the chosen player still has " the Average
    /// Joe"; otherwise it is dropped, not passed to the next-best player. Max and Min throw
    /// InvalidOperationException on an empty list, so InitializeStatistics must have added players
    /// first.
    /// </summary>
    public void ResolveTitles() 
    {
        string title = "";

        //DRUNK
        int maxDrinks = playerStatList.Max(x => x.totalDrinks);
        // With every counter at zero, the first player becomes the Drunk. Every later check then
        // lands on that same player, so no other title is given.
        PlayerStats resultPlayer = playerStatList.First(x => x.totalDrinks == maxDrinks);
        title = " the Drunk";
        UpdateTitle(resultPlayer.playerId, title);

        //QUEEN
        int maxRoundsAsLady = playerStatList.Max(x => x.roundsAsLady);
        resultPlayer = playerStatList.First(x => x.roundsAsLady == maxRoundsAsLady);
        // Titles set earlier in this method also block this check, and so do titles kept from a
        // previous call. Moving a block higher raises that title's priority.
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Queen";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //SOBER
        int minDrinks = playerStatList.Min(x => x.totalDrinks);
        // For Sober the lowest totalDrinks wins, and ties again go to the earliest entry.
        resultPlayer = playerStatList.First(x => x.totalDrinks == minDrinks);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Sober";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //SNITCH
        int maxTimesSnitched = playerStatList.Max(x => x.timesSnitched);
        resultPlayer = playerStatList.First(x => x.timesSnitched == maxTimesSnitched);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Snitch";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //OUTCAST
        int mostVotesReceived = playerStatList.Max(x => x.votesReceived);
        resultPlayer = playerStatList.First(x => x.votesReceived == mostVotesReceived);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Outcast";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //REBEL
        int maxRulesBroken = playerStatList.Max(x => x.rulesBroken);
        resultPlayer = playerStatList.First(x => x.rulesBroken == maxRulesBroken);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Rebel";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //SOAKED LADY
        int maxDrinksAsLady = playerStatList.Max(x => x.drinksAsLady);
        resultPlayer = playerStatList.First(x => x.drinksAsLady == maxDrinksAsLady);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Soaked Lady";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //DONOR
        int maxDrinksGiven = playerStatList.Max(x => x.drinksGiven);
        resultPlayer = playerStatList.First(x => x.drinksGiven == maxDrinksGiven);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Donor";
            UpdateTitle(resultPlayer.playerId, title);
        }
        //VICTIM
        int maxDrinksReceived = playerStatList.Max(x => x.drinksReceived);
        resultPlayer = playerStatList.First(x => x.drinksReceived == maxDrinksReceived);
        if(resultPlayer.title == " the Average Joe")
        {
            title = " the Victim";
            UpdateTitle(resultPlayer.playerId, title);
        }
    }

    /// <summary>
    /// Rewrites the title of each entry with the given id and copies every other field unchanged.
    /// An unknown id changes nothing.
    /// </summary>
    private void UpdateTitle(uint playerId, string title)
    {
        for(int i = 0; i < playerStatList.Count; ++i)
        {
            if(playerStatList[i].playerId == playerId)
            {
                playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                        roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, nemesis = playerStatList[i].nemesis, target = playerStatList[i].target, 
                        interactions = playerStatList[i].interactions, mostVotesFrom = playerStatList[i].mostVotesFrom, mostDrinksFrom = playerStatList[i].mostDrinksFrom, mostVotesTo = playerStatList[i].mostVotesTo, mostDrinksTo = playerStatList[i].mostDrinksTo };
            }
        }
    }

    /// <summary>
    /// For each player, finds the enemyId of the first interaction that holds the largest value of
    /// each counter, and only when that value is above zero. Otherwise the field is set to 999999,
    /// so the starting 12345 values never survive this method.
    /// </summary>
    private void ResolveInteractions() //resolve after everything is done, want to print out at the end
    {
        for(int i = 0; i < playerStatList.Count; ++i)
        {
            uint tempMostDrinksFrom = 999999; uint tempMostVotesFrom = 999999; uint tempMostDrinksTo = 999999; uint tempMostVotesTo = 999999; uint tempNemesis = 999999; uint tempTarget = 999999;

            // For example, entries enemy 2 {drinksReceived 3, votesReceived 0} and enemy 3
            // {drinksReceived 1, votesReceived 4} give mostDrinksFrom 2 and mostVotesFrom 3. The
            // nemesis is 3, because 1 + 4 = 5 beats 3 + 0.
            int tempMostDrinksReceived = playerStatList[i].interactions.Max(x => x.drinksReceived);
            // The interactions list holds one entry per lobby player, so Max has something to read
            // whenever InitializeStatistics saw at least one player.
            if(tempMostDrinksReceived > 0)
            {
                tempMostDrinksFrom = playerStatList[i].interactions.First(x => x.drinksReceived == tempMostDrinksReceived).enemyId;
            }
            int tempMostVotesReceived = playerStatList[i].interactions.Max(x => x.votesReceived);
            if(tempMostVotesReceived > 0)
            {
                tempMostVotesFrom = playerStatList[i].interactions.First(x => x.votesReceived == tempMostVotesReceived).enemyId;
            }
            int tempMostDrinksGiven = playerStatList[i].interactions.Max(x => x.drinksGiven);
            if(tempMostDrinksGiven > 0)
            {
                tempMostDrinksTo = playerStatList[i].interactions.First(x => x.drinksGiven == tempMostDrinksGiven).enemyId;
            }
            int tempMostVotesGiven = playerStatList[i].interactions.Max(x => x.votesGiven);
            if(tempMostVotesGiven > 0)
            {
                tempMostVotesTo = playerStatList[i].interactions.First(x => x.votesGiven == tempMostVotesGiven).enemyId;
            }

            //NEMESIS AND TARGET
            int tempMostTotalReceived = playerStatList[i].interactions.Max(x => x.drinksReceived + x.votesReceived);
            // Nemesis and target use the combined drinks and votes per enemy, so they can differ
            // from both single-counter picks. A player's own id appears here only if
            // UpdateInteractions was called with equal ids.
            if(tempMostTotalReceived > 0)
            {
                tempNemesis = playerStatList[i].interactions.First(x => (x.drinksReceived + x.votesReceived == tempMostTotalReceived)).enemyId;
            }
            int tempMostTotalGiven = playerStatList[i].interactions.Max(x => x.drinksGiven + x.votesGiven);
            if(tempMostTotalGiven > 0)
            {
                tempTarget = playerStatList[i].interactions.First(x => x.drinksGiven + x.votesGiven == tempMostTotalGiven).enemyId;
            }
            // The title and all scalar counters are copied through unchanged; only the six derived
            // id fields are replaced.
            playerStatList[i] = new PlayerStats { playerName = playerStatList[i].playerName, playerId = playerStatList[i].playerId, title = playerStatList[i].title, totalDrinks = playerStatList[i].totalDrinks, drinksGiven = playerStatList[i].drinksGiven, drinksReceived = playerStatList[i].drinksReceived, drinksAsLady = playerStatList[i].drinksAsLady, 
                    roundsAsLady = playerStatList[i].roundsAsLady, rulesBroken = playerStatList[i].rulesBroken, timesSnitched = playerStatList[i].timesSnitched, votesReceived = playerStatList[i].votesReceived, 
                    nemesis = tempNemesis, target = tempTarget, interactions = playerStatList[i].interactions, mostVotesFrom = tempMostVotesFrom, mostDrinksFrom = tempMostDrinksFrom, mostVotesTo = tempMostVotesTo, mostDrinksTo = tempMostDrinksTo };
        }
    }

    /// <summary>
    /// Runs both resolve steps before returning and returns the stored list itself, so the caller's
    /// changes to it affect this component's data. ResolveTitles reads only the scalar counters and
    /// ResolveInteractions only the interaction lists, so swapping the two calls gives the same
    /// result.
    /// </summary>
    public List<PlayerStats> GetPlayerStatistics()
    {
        ResolveTitles();
        ResolveInteractions();
        return playerStatList;
    }
}
