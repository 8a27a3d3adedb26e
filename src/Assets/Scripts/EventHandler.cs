using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


// Class for handling event playing. Handles multiple different events, updates the relevant data and shows view to all clients.
public class EventHandler : NetworkBehaviour
{
    // Scripts
    private TheLadyScript theLady;
    private Announcements announcements;
    private UILobby lobby;
    private SlapperButton slapperButton;
    private ViewManager viewManager;
    private SceneMgr sceneManager;
    private KingRuleManager kingRules;
    private Waterfall waterfall;
    private Pyramid pyramid;
    private Categories categoryScript;
    private Statistics statistics;

    // Server-side (dealers only) variables
    private string cardSuit;
    private string cardValue;
    private string cardName;

    private string announcementText;
    private int playerAmount;
    private int currentPlayer;

    private GameObject currentPlayerGameObj;
    private GameObject[] players;

    private int player2;
    private int player3;
    private string playerName;
    private string player2Name;
    private string player3Name;

    /// <summary>
    /// Non-empty splitlady1 means AssignLady is still waiting for the first of two split-lady
    /// picks. Each string is emptied once it has been handed to the lobby.
    /// </summary>
    string splitlady1 = "";
    string splitlady2 = "";

    private PlayerData currentPlayerData;
    private EventPlayerInfo currentplayerEventData;

    private NetworkConnection currentConnection;

    List<NetworkConnection> otherPlayerConns = new List<NetworkConnection>();
    /// <summary>
    /// Holds one entry per lobby player, in lobby.playerList order, built in Start. The per-event
    /// fields go back to their defaults between events. Turn order in categories and waterfall
    /// follows this list's order.
    /// </summary>
    List<EventPlayerInfo> eventPlayerData = new List<EventPlayerInfo>();
    /// <summary>
    /// Kept apart from eventPlayerData so a snitch vote can run without disturbing the completed
    /// flags of an event in progress.
    /// </summary>
    List<EventPlayerInfo> snitchPlayerData = new List<EventPlayerInfo>();
    List<string> playerNames = new List<string>();
    /// <summary>
    /// Order matters, because EventEnded reads entries by position: the older lady first, or the
    /// 1-2-3 drinkers in turn. It is cleared at the end of every EventEnded.
    /// </summary>
    List<EventPlayerInfo> losingPlayers = new List<EventPlayerInfo>();


    NetworkConnection player2Connection;
    NetworkConnection player3Connection;
    NetworkConnection playerConnection;

    // Server-side (dealer only)
    private PlayerManager playerManager;

    /// <summary>
    /// Counts tied votes in a row for the current voting event. It goes back to 0 once a voting
    /// result is announced.
    /// </summary>
    private int revotingAmount;

    private int ladyDrinkAmount = 2;

    private float announcementTimer = 4f;

    /// <summary>
    /// Drinks per broken rule in a passed snitch vote. The target is told snitchRuleAmount times
    /// this, so 2 breaks give 6 drinks.
    /// </summary>
    private int ruleBreakDrinks = 3;

    // Variables needed for timer for categories
    private bool timerActive;
    /// <summary>
    /// Grows in Update while timerActive is true. EventEnded("Waterfall") reports it and sets it
    /// back to 0.
    /// </summary>
    private float currentTime;

    /// <summary>
    /// Set to the player count minus one when a 7 starts, and lowered on each finished waterfall
    /// turn. The event ends when it reaches 0.
    /// </summary>
    private int waterfallPlayersLeft;

    // Variable for knowing whether a event playing was cut by a maneeri
    private bool maneeriSlapper;
    private uint maneeriCardId;

    private string chosenCategory;
    /// <summary>
    /// Net id of the player whose category answer is awaited. It is 0 while no categories round is
    /// running.
    /// </summary>
    private uint playerInTurn;

    // Helper variable for checking if an event is playing for a certain player
    public bool eventInProgress;
    private uint busterId;

    /// <summary>
    /// Player id given the first half of a split, so the second pick can reject the same player.
    /// </summary>
    private uint firstChosenLady;

    // Snitching vote
    public bool snitchVoteInProgress = false;

    uint snitchPlayerId;
    uint snitchTargetId;

    int snitchRuleNumber;
    int snitchRuleAmount;

    string snitchTargetName;

    // Get scripts onawake
    private void Awake()
    {
        theLady = FindObjectOfType<TheLadyScript>();
        announcements = FindObjectOfType<Announcements>();
        lobby = FindObjectOfType<UILobby>();
        viewManager = FindObjectOfType<ViewManager>();
        slapperButton = FindObjectOfType<SlapperButton>();
        sceneManager = FindObjectOfType<SceneMgr>();
        kingRules = FindObjectOfType<KingRuleManager>();

        // Client-to-server requests from this object go through the local player's PlayerManager.
        // The local client must already be connected with a player identity when this wakes.
        playerManager = NetworkClient.connection.identity.GetComponent<PlayerManager>();

        waterfall = FindObjectOfType<Waterfall>();
        pyramid = FindObjectOfType<Pyramid>();
        categoryScript = FindObjectOfType<Categories>();

        statistics = FindObjectOfType<Statistics>();

        // Refreshed again in EventStarted, so players spawned later are found there.
        players = GameObject.FindGameObjectsWithTag("Player");
    }

    // Get player names from list for event view
    private void Start()
    {
        // The order added here fixes the order of eventPlayerData for the whole game.
        foreach (PlayerData i in lobby.playerList)
        {
            eventPlayerData.Add(new EventPlayerInfo { playerName = i.playerName, playerId = i.playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false });
        }
    }

    // Function to find a networked gameobject
    private GameObject findGOByNetId(uint objectId)
    {
        // Reads the client-side spawned table, so server-side callers rely on the server also
        // running as a client. An id missing from the table throws KeyNotFoundException.
        GameObject cardObj = NetworkClient.spawned[objectId].gameObject;
        return cardObj;
    }

    // Method for showing announcement
    private IEnumerator ShowEventAnnouncement(uint objectId, string announcementText, Action callback)
    {
        announcements.AnnounceCard(objectId, announcementText);
        // The callback, which may be null, runs only after announcementTimer seconds (4 by
        // default). This way no window opens while the card is still being announced.
        yield return new WaitForSeconds(announcementTimer);

        callback?.Invoke();
        StopCoroutine("ShowEventAnnouncement");
    }

    // SERVER -- CLIENT COMMUNICATION STARTS HERE

    // Function for starting an event -- Server triggers this event
    [Command(requiresAuthority = false)]
    public void CmdEventStarted(uint objectId)
    {
        // Any client may call this, since no authority over this object is required.
        EventStarted(objectId);
    }

    /// <summary>
    /// Starts the event for the drawn card. It records the card and current-player data and
    /// resolves connections. Then, depending on the card value, it either ends the event right
    /// after the announcement or opens windows whose replies finish it through EventEnded.
    /// </summary>
    [Server]
    public void EventStarted(uint objectId)
    {
        // Get event card from Id
        eventInProgress = true;
        GameObject card = findGOByNetId(objectId);

        // Save card information
        cardSuit = card.GetComponent<Selectable>().suit;
        cardValue = card.GetComponent<Selectable>().valueString;
        cardName = card.name;

        // Determine rest of relevant info for the event
        Debug.Log("starting event for card: " + cardName);

        playerAmount = theLady.playerAmount;
        // playerTurn is an index into lobby.playerList, not a net id.
        currentPlayer = theLady.playerTurn;
        currentPlayerData = lobby.playerList[currentPlayer];
        players = GameObject.FindGameObjectsWithTag("Player");

        // Find the currentPlayer instance in the player list
        currentplayerEventData = eventPlayerData.Find(i => i.playerId == currentPlayerData.playerId);

        // Get connection for Player and non-Player instances
        otherPlayerConns.Clear();
        foreach (GameObject player in players)
        {

            // A lobby playerId is compared with the netId of the player's object, so the two must
            // be the same number.
            if (currentPlayerData.playerId == player.GetComponent<NetworkIdentity>().netId)
            {
                currentConnection = player.GetComponent<NetworkIdentity>().connectionToClient;
                currentPlayerGameObj = player;
            }
            else
            {
                otherPlayerConns.Add(player.GetComponent<NetworkIdentity>().connectionToClient);
            }
            
        }

        // Default action -- Handled by cards that need an action after announcement
        Action callbackAction = () => { Debug.Log("test"); };

        // A value not listed here leaves the event open, with nothing scheduled to end it.
        switch (cardValue)
        {
            case "A":
                // The drinks are settled later: the reply comes back through DrinksGiven, which
                // ends the event as GiveDrinks.
                announcementText = currentPlayerData.playerName + ", pick a player to drink 3.";

                callbackAction = () =>
                {
                    TargetShowWindow(currentConnection, "GiveDrinks", 3, "");
                };

                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "2":
                announcementText = currentPlayerData.playerName + ", Drink 3";
                // The loser is listed now so EventEnded finds it at index 0 when the callback
                // runs.
                losingPlayers.Add(currentplayerEventData);

                callbackAction = () =>
                {
                    EventEnded("DirectDrinks", 3);
                };
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "3":
                // Wraps around the lobby list. With 4 players and currentPlayer 3, player2 is 0
                // and player3 is 1. With 2 players, player3 ends up as the current player again.
                if (currentPlayer < playerAmount - 1)
                {
                    player2 = currentPlayer + 1;
                }
                else
                {
                    player2 = 0;
                }

                if (player2 < playerAmount - 1)
                {
                    player3 = player2 + 1;
                }
                else
                {
                    player3 = 0;
                }

                player2Name = lobby.playerList[player2].playerName;
                player3Name = lobby.playerList[player3].playerName;
                
                announcementText = "1-2-3, starting from " + currentPlayerData.playerName;

                // Get Network Connection for players 2 and 3
                foreach (GameObject player in players)
                {
                    if (lobby.playerList[player2].playerId == player.GetComponent<NetworkIdentity>().netId)
                    {
                        player2Connection = player.GetComponent<NetworkIdentity>().connectionToClient;
                    }

                    if (lobby.playerList[player3].playerId == player.GetComponent<NetworkIdentity>().netId)
                    {
                        player3Connection = player.GetComponent<NetworkIdentity>().connectionToClient;
                    }
                }

                callbackAction = () =>
                {
                    // Put player data in list
                    losingPlayers.Add(currentplayerEventData);
                    losingPlayers.Add(eventPlayerData.Find(i => i.playerId == lobby.playerList[player2].playerId));
                    losingPlayers.Add(eventPlayerData.Find(i => i.playerId == lobby.playerList[player3].playerId));

                    // Send windows to players
                    TargetShowWindow(currentConnection, "ReceiveDrinks", 1, "");
                    TargetShowWindow(player2Connection, "ReceiveDrinks", 2, "");
                    TargetShowWindow(player3Connection, "ReceiveDrinks", 3, "");

                    EventEnded("123");
                };

                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "4":
                announcementText = "Slapper!";

                // Completed flags must start false, because SlapperPlayerDone ends the event once
                // every entry is completed.
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false};
                }

                // No announcement coroutine is started here. This event ends only through
                // SlapperPlayerDone.
                RpcStartSlapper();
                announcements.AnnounceCard(objectId, announcementText);
                break;
            case "5":
                // Diamonds and hearts give the drinks away. Any other suit makes the current
                // player drink.
                if (cardSuit == "D" || cardSuit == "H")
                {
                    announcementText = currentPlayerData.playerName + ", pick a player to drink 5.";
                    callbackAction = () =>
                    {
                        TargetShowWindow(currentConnection, "GiveDrinks", 5, "");
                    };
                    
                    StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                }
                else
                {
                    announcementText = currentPlayerData.playerName + ", Drink 5";
                    losingPlayers.Add(currentplayerEventData);

                    callbackAction = () =>
                    {
                        EventEnded("DirectDrinks", 5);
                    };
                    StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                }
                break;
            case "6":
                announcementText = currentPlayerData.playerName + ", pick a category!";
                // Answers from earlier rounds are cleared so the uniqueness check in AnswerGiven
                // starts empty.
                categoryScript.ClearAnswers();
                callbackAction = () =>
                {
                    TargetShowWindow(currentConnection, "Categories", 3, "");
                    playerInTurn = currentPlayerData.playerId;

                    foreach (NetworkConnection player in otherPlayerConns)
                    {
                        announcementText = "Waiting for " + currentPlayerData.playerName + " to choose a category";
                        announcements.TargetAnnouncement(player, announcementText, false);
                    }
                };
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "7":
                announcementText = "Player " + currentPlayerData.playerName + " gets to start the Waterfall";
                // With 4 players, the event ends on the third call to WaterfallTurnEnded.
                waterfallPlayersLeft = eventPlayerData.Count - 1;
                callbackAction = () =>
                {
                    RpcStartWaterfall(currentPlayer);
                    TargetGiveWaterfallStartButton(currentConnection);

                };
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "8":
                announcementText = currentplayerEventData.playerName +  " gets a slapper card! Use it wisely";
                callbackAction = () =>
                {
                    // The turn ends here without EventEnded, so no drinks, lady drinks or log
                    // entry follow an 8.
                    AssignCardToPlayer(cardValue, currentPlayer, cardName, card.GetComponent<NetworkIdentity>().netId, currentPlayerGameObj);
                    ProcessTurnEnd();
                };
                Debug.Log("starting coroutine");
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "9":

                // Clear eventPlayerData for event
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    // Completed flags and suits must start empty so PlaceHorseBet and
                    // raceEndedResults work on this race only.
                    eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false };
                }

                announcementText = "Get ready to place your bets! It's time to race!";

                callbackAction = () =>
                {
                    sceneManager.StartRaceScene();
                };
                Debug.Log("starting coroutine");
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));

                break;
            case "10":
                announcementText = currentPlayerData.playerName + " gets to play Pyramid";

                foreach (EventPlayerInfo i in eventPlayerData)
                {
                    //Find listed data for the player in the pyramid
                    if (i.playerId == currentPlayerData.playerId) { losingPlayers.Add(i); break; }
                }

                callbackAction = () =>
                {
                    pyramid.startPyramid(currentConnection);
                };
                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "J":
                announcementText = "Let the voting begin!";
                callbackAction = () =>
                {
                    RpcShowWindow("Voting", 3, "");
                };

                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
            case "Q":
                announcementText = "A new Lady is in the house!";

                callbackAction = () =>
                {
                    // The turn is not ended here. It ends when a later EventEnded runs, for
                    // example through NewLady or LadySplitDone.
                    AssignCardToPlayer(cardValue, currentPlayer, cardName, card.GetComponent<NetworkIdentity>().netId, currentPlayerGameObj);
                };
                Debug.Log("starting coroutine");

                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));

                break;
            case "K":
                announcementText = "Give us a new rule, King " + currentPlayerData.playerName + "!";

                callbackAction = () =>
                {
                    // Ends through AddNewRule, which passes 0 drinks.
                    TargetShowWindow(currentConnection, "KingRule", 0, "");
                };

                StartCoroutine(ShowEventAnnouncement(objectId, announcementText, callbackAction));
                break;
        }
    }

    private void AssignCardToPlayer(string cardValue, int currentPlayer, string cardName, uint cardId, GameObject currentPlayerGameObj)
    {

        // Clients move the card first, and the lobby then records who holds it.
        RpcPlaceCardInPlaceholder(cardId, cardValue, currentPlayerGameObj);

        lobby.CardAssignedToPlayer(cardValue, currentPlayer, cardName);
    }

    // Function to show the view for assigning drinks -- fired to alleviate slow synchvar updating
    [ClientRpc]
    private void RpcShowWindow(string eventType, int amount, string input)
    {
        // A destroyed or missing ViewManager tests false, so it is looked up again before use.
        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
        }

        viewManager.ShowWindow(eventType, amount, input);
    }

    [TargetRpc]
    private void TargetShowWindow(NetworkConnection target, string eventType, int amount, string input)
    {
        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
        }

        viewManager.ShowWindow(eventType, amount, input);
    }


    // SERVER -- CLIENT COMMUNICATION ENDS HERE
    // Method for finishing an event -- Server only
    // This is the function where events are distributed to player data and
    // decisions are made who gets to drink -- Also the ending with the biggest
    // amount of switches :-(
    [Server]
    public void EventEnded(string eventType, int drinks = 3, string eventInfo = "")
    {
        // Setup information for the text to be shown on all clients
        string infoText = "";
        string eventLogEntry = "";

        // Setup winner for assigning and updating stats
        string winner = "";

        // Setup boolean for adding to redrinkers count
        bool addRedrinker = false;

        // Switch for setting the announcement text
        switch (eventType)
        {
            case "Slapper":
                addRedrinker = true;
                infoText = losingPlayers[0].playerName + " was the slowest. Drink " + drinks;

                // Check if event occurred after maneeri slapper and notify client to remove animator script
                if (maneeriSlapper)
                {
                    RpcManeeriFinished(maneeriCardId);
                }

                // Generate announcement log for all clients
                eventLogEntry += "Slapper: " + losingPlayers[0].playerName + " drinks " + drinks;

                // Generate announcement for the drinking player id
                winner = "You were the slowest. Drink " + drinks;

                break;
            case "Race":

                // List names of all losing players
                if (losingPlayers.Count > 0)
                {
                    addRedrinker = true;
                    eventLogEntry += "Race losers: ";

                    for (int i = 0; i < losingPlayers.Count; i++)
                    {
                        // Adds new entry to announcement box for each losing player
                        infoText = infoText + losingPlayers[i].playerName + ",\r\n";

                        // Generates announcement log for all clients
                        if (i == losingPlayers.Count - 1)
                        {
                            eventLogEntry += losingPlayers[i].playerName + ".";
                        }
                        else
                        {
                            eventLogEntry += losingPlayers[i].playerName + ",";
                        }
                    }
                    infoText += "you lost the bet. Drink " + drinks;
                    eventLogEntry += " Drink " + drinks;
                    winner = "You lost the bet. Drink " + drinks;
                }
                else
                {
                    infoText += "Everyone got it right!";
                    eventLogEntry += "Race: Everyone got it right!";
                }
                break;
            case "GiveDrinks":

                // Check for issuer drinking
                if (currentPlayerData.playerId == losingPlayers[0].playerId)
                {
                    infoText += currentPlayerData.playerName + " has given " + drinks.ToString() + " drinks to.. themselves?\r\nI guess they are thirsty.";
                } else
                {
                    infoText += currentPlayerData.playerName + " has given " + drinks.ToString() + " drinks to " + losingPlayers[0].playerName + ".\r\nEnjoy!";
                }

                // Generates announcement log for all clients
                eventLogEntry += currentPlayerData.playerName + " gave " + drinks + " drinks to " + losingPlayers[0].playerName;
                 
                // Update statistics
                statistics.UpdateStats(currentPlayerData.playerId, "drinksGiven", drinks);
                statistics.UpdateStats(losingPlayers[0].playerId, "drinksReceived", drinks);
                statistics.UpdateInteractions(currentPlayerData.playerId, losingPlayers[0].playerId, "giveDrinks", drinks);

                // Generate announcement for the drinking player id
                winner = currentPlayerData.playerName + " gave you " + drinks + " drinks.";

                break;
            case "Voting":

                infoText += losingPlayers[0].playerName + ",\r\n";

                // Below 2, the loser was voted normally. At 2, CheckVoteResults picked them at
                // random after two ties.
                if (revotingAmount < 2)
                {
                    infoText += "you received the most votes. Drink " + drinks;

                    eventLogEntry += losingPlayers[0].playerName + " was voted to drink " + drinks;
                    winner = "You received the most votes. Drink " + drinks;
                }
                else
                {
                    infoText += "you were chosen randomly because of everyone's incompetency to get a proper vote out. Drink " + drinks;

                    eventLogEntry += losingPlayers[0].playerName + " was chosen randomly to drink " + drinks;
                    winner = "You were randomly selected. Drink " + drinks;
                }

                // Reset so the next voting event starts without earlier ties.
                revotingAmount = 0;

                break;

            case "123":
                

                infoText = losingPlayers[0].playerName + " Drink 1,\r\n";
                infoText += losingPlayers[1].playerName + " Drink 2,\r\n";
                infoText += losingPlayers[2].playerName + " Drink 3";

                eventLogEntry += "1,2,3 drinks to " + losingPlayers[0].playerName + ", " + losingPlayers[1].playerName + ", " + losingPlayers[2].playerName;

                break;

            case "TheLady":
                infoText = losingPlayers[0].playerName + " has become a Lady! \r\n";
                infoText += "May the booze be with you!";

                eventLogEntry += losingPlayers[0].playerName + " has become a Lady!";

                winner = "Congratulations! You're now a Lady!";
                break;
            case "SplitLadies":
                infoText = losingPlayers[0].playerName + " has become the older Lady and \r\n";
                infoText += losingPlayers[1].playerName + " is now the younger Lady.\r\n";
                infoText += "May the booze be with you!";

                eventLogEntry += currentPlayerData.playerName + " split ladies to " + losingPlayers[0].playerName + " and " + losingPlayers[1].playerName;

                winner = currentPlayerData.playerName + " has made you a Lady! Enjoy!";
                break;
            case "Waterfall":
                // Rounded to two decimals, so 12.3456 becomes 12.35.
                float waterfallTime = Mathf.Round(currentTime * 100f) / 100f;
                infoText = "This waterfall took " + waterfallTime + " seconds.";

                eventLogEntry += "Waterfall started by " + currentPlayerData.playerName + " took " + waterfallTime + " seconds.";

                currentTime = 0;

                break;

            // Fewer than 5 drinks counts as lucky, more than 20 as heavy, and 5 to 20 inclusive as
            // a normal clear.
            case "Pyramid":

                addRedrinker = true;

                // If/else to determine whether player has won the pyramid to get a different result text
                if (drinks < 5) { infoText = losingPlayers[0].playerName + " got through with " + drinks + " drinks. Lucky bastard!"; }

                else if (drinks > 20) { infoText = losingPlayers[0].playerName + " earned " + drinks + " drinks. R.I.P."; }

                else { infoText = losingPlayers[0].playerName + " has cleared the Pyramid and was rewarded with "+drinks+" drinks."; }

                // Generates announcement log for all clients
                eventLogEntry += losingPlayers[0].playerName + " played the Pyramid for " + drinks;

                winner = "Good job! You earned " + drinks + " drinks!";
                break;
            case "DirectDrinks":
                infoText += losingPlayers[0].playerName + " gets to drink " + drinks.ToString();

                eventLogEntry += losingPlayers[0].playerName + " had to drink " + drinks;

                winner = "Tough luck. Drink " + drinks;

                break;
            case "KingRule":
                infoText += "King " + currentplayerEventData.playerName + " has degreed a new rule: \r\n";
                infoText += eventInfo;

                // Generates announcement log for all clients
                eventLogEntry += "King " + currentplayerEventData.playerName + " added a new rule.";

                break;
            case "Categories":
                addRedrinker = true;
                // Hides the bust button everywhere now that the round is decided. playerInTurn 0
                // then marks that no answer is awaited.
                RpcDisableBustButton();

                infoText += losingPlayers[0].playerName + " could not keep it up and gets to drink " + drinks;
                playerInTurn = 0;
                categoryScript.ClearAnswers();

                eventLogEntry += losingPlayers[0].playerName + " lost in the categories and had to drink " + drinks;

                winner = "You lost. Drink " + drinks;
                break;
        }

        // Looked up again because both the lady step and the drink loop below write statistics.
        if (!statistics)
        {
            statistics = FindObjectOfType<Statistics>();
        }

        // Assign drinks to ladies
        if (AssignLadyDrinks(addRedrinker, drinks, true) && addRedrinker)
        {
            // Reached only when at least one lady exists and this event type makes ladies redrink.
            // AssignLadyDrinks runs regardless, as the left operand, so roundsAsLady grows for
            // every lady on each event end.
            infoText += "\r\nAnd the ladies drink " + ladyDrinkAmount + "!";
        }

        addRedrinker = false;

        // Publish announcement window to all clients
        announcements.MakeAnnouncement("EventEnded", infoText);

        // Update drinkers
        for (int i = 0; i < losingPlayers.Count; i++)
        {
            // Give correct result string for 123 in task window
            if (eventType == "123")
            {
                // For 123 only, the entry at index i drinks i + 1, so the order set when the card
                // started gives 1, 2 and 3.
                drinks = i + 1;
                winner = "1-2-3: Drink " + drinks;
            } 

            // Update total drinks statistic for each individual player
            statistics.UpdateStats(losingPlayers[i].playerId, "totalDrinks", drinks);
            
            // Find GameObject PlayerManager for each losing player
            foreach (GameObject player in players)
            {
                // Update the drinker with a new task and reason
                if (losingPlayers[i].playerId == player.GetComponent<NetworkIdentity>().netId)
                {
                    NetworkConnection conn = player.GetComponent<NetworkIdentity>().connectionToClient;

                    // Every loser gets the same text, except in 123 where it is rebuilt per
                    // position.
                    TargetShowWindow(conn, "FailedTask", drinks, winner);

                    break;
                }
            }
        }

        // Clear list for next losing players
        losingPlayers.Clear();

        // Clear eventPlayerData for next event
        clearEventPlayerData();

        // Send announcement log to all clients
        RpcUpdateEventLog(eventLogEntry);

        // Process turn end and clean values for other events
        ProcessTurnEnd();
    }

    // Handles setting next player and sending turn processing correctly -- Latest card has to remain until next event is satisfied
    private void ProcessTurnEnd()
    {
        // A slapper card's slapper takes no turn, unless it shared a 4's slapper
        if (!maneeriSlapper || cardValue == "4" && eventInProgress)
        {
            // Read as !maneeriSlapper || (cardValue == "4" && eventInProgress), since && binds
            // tighter. When this holds, the turn passes on, one card leaves the deck count and the
            // event closes.
            theLady.SetNextPlayer();
            theLady.cardsLeftInDeck -= 1;
            eventInProgress = false;
        }

        // Default slapper information clearing
        maneeriSlapper = false;

        // Check if finished to finish the game in client view
        if (theLady.cardsLeftInDeck == 0)
        {
            // Reached only when the count is exactly 0 here. Every client then gets the final
            // statistics.
            List<PlayerStats> statsList = statistics.GetPlayerStatistics();
            
            RpcShowGameOverScreen(statsList);
        }
    }

    [ClientRpc]
    private void RpcShowGameOverScreen(List<PlayerStats> playerStats)
    {
        viewManager.ShowGameOverScreen(playerStats);
    }

    /// <summary>
    /// Returns true when any lady exists, whatever ladiesDrink is. With roundOver set, each lady
    /// gains one roundsAsLady. A lady who is also a loser has only the event's drinks added to
    /// drinksAsLady, even when ladies do not redrink. With ladiesDrink set, every lady still gets
    /// the redrink window, but only non-losing ladies get ladyDrinkAmount added to their
    /// statistics.
    /// </summary>
    [Server]
    private bool AssignLadyDrinks(bool ladiesDrink, int drinks, bool roundOver)
    {

        // Allow redrinking for ladies if round reached end
        bool ladiesGotRedrinks = false;

        // Iterate through all ladies
        foreach (PlayerData p in lobby.getPlayerList())
        {
            if (p.isLady)
            {
                // Update statistics roundsAsLady
                if (roundOver)
                {
                    statistics.UpdateStats(p.playerId, "roundsAsLady", 1);
                }

                ladiesGotRedrinks = true;

                // Boolean to see whether ladies are drinking themselves
                bool isLosingLady = false;

                // Check whether lady was one of the losing ladies
                foreach (EventPlayerInfo i in losingPlayers)
                {
                    if (i.playerId == p.playerId)
                    {
                        Debug.Log("Lady was a loser. Only updating drinks as lady");
                        isLosingLady = true;
                        statistics.UpdateStats(p.playerId, "drinksAsLady", drinks);
                        break;
                    }
                }
                
                if (ladiesDrink)
                {
                    // Assign redrinks to lady
                    if (!isLosingLady)
                    {
                        Debug.Log("Lady was not a loser. giving drinks here");
                        // Update drink statistics
                        statistics.UpdateStats(p.playerId, "drinksAsLady", ladyDrinkAmount);
                        statistics.UpdateStats(p.playerId, "totalDrinks", ladyDrinkAmount);
                    }
                    

                    // Find GameObject of each player
                    foreach (GameObject player in players)
                    {
                        // Assign ladies extra drinks
                        if (p.playerId == player.GetComponent<NetworkIdentity>().netId)
                        {
                            NetworkConnection conn = player.GetComponent<NetworkIdentity>().connectionToClient;

                            TargetShowWindow(conn, "FailedTask", ladyDrinkAmount, "Ladies drink up! " + ladyDrinkAmount + " drinks!");

                            break;
                        }
                    }
                }
            }
        }

        return ladiesGotRedrinks;
    }

    // Function to process additional player data gathered in the event if the event requires it -- These are mostly used for 'choose a player what to do'
    [Server]
    private void UpdateEvent(string eventType)
    {
        // Sends progress for an event that waits on several replies. Only players who already
        // replied get the waiting list. In categories, everyone except the answering player gets
        // it.
        string eventProgress;

        // Receivers for sending announcement to correct players
        // Maxed at 5 players -- Player amount can be cut
        uint[] receivers = new uint[5];

        // iterator for adding attributes to receivers list
        int iterator = 0;

        // Unused slots in receivers stay 0. A sixth id would be out of range for the array.
        switch (eventType)
        {
            // Slapper ending -- Generates a list of players who failed to find the button
            case "Slapper":
                eventProgress = "Waiting for player(s): " + "\r\n";

                // Add all waiting players to a list
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    if (!eventPlayerData[i].completed)
                    {
                        eventProgress = eventProgress + eventPlayerData[i].playerName + "\r\n";
                    }
                    else
                    {
                        receivers[iterator] = eventPlayerData[i].playerId;
                        iterator++;
                    }
                }

                eventProgress += "to find the button...";

                ShowTargetedAnnouncement(receivers, eventProgress,  false);

                break;
            case "HorseBets":
                eventProgress = "Waiting for player(s): " + "\r\n";

                // Show waiting players list to the rest
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    if (!eventPlayerData[i].completed)
                    {
                        eventProgress = eventProgress + eventPlayerData[i].playerName + "\r\n";
                    }
                    else
                    {
                        receivers[iterator] = eventPlayerData[i].playerId;
                        iterator++;
                    }
                }

                eventProgress += "to place their bets...";

                ShowTargetedAnnouncement(receivers, eventProgress, false);

                break;

            // Handles giving drinks to other players
            case "GiveDrinks":
                eventProgress = "Waiting for " + currentPlayerData.playerName + " to give drinks.";

                // Shown to everyone, since only the current player's choice is pending.
                announcements.MakeAnnouncement("EventProgress", eventProgress);

                break;

            // Handles voting event ending
            case "Voting":
                eventProgress = "Waiting for player(s): " + "\r\n";

                // Add all waiting players to a list
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    if (!eventPlayerData[i].completed)
                    {
                        eventProgress = eventProgress + eventPlayerData[i].playerName + "\r\n";
                    }
                    else
                    {
                        receivers[iterator] = eventPlayerData[i].playerId;
                        iterator++;
                    }
                }

                eventProgress += "to vote...";

                ShowTargetedAnnouncement(receivers, eventProgress, false);

                break;

            // Handles answer received in categories
            case "Categories":
                int categoriesIterator = 0;

                // Get player name for information
                string currentCategoryPlayerName = "";
                
                
                // Create array for receivers
                for (int i = 0; i < eventPlayerData.Count; i++)
                {
                    if (eventPlayerData[i].playerId == playerInTurn)
                    {
                        currentCategoryPlayerName = eventPlayerData[i].playerName;
                    } else
                    {
                        receivers[categoriesIterator] = eventPlayerData[i].playerId;
                        categoriesIterator++;
                    }
                }
                
                eventProgress = "Waiting for " + currentCategoryPlayerName + " to answer. \r\n";
                eventProgress += "Last answer was: " + categoryScript.GetLastAnswer();

                // True shows the bust button to every player except the one who must answer.
                ShowTargetedAnnouncement(receivers, eventProgress, true);

                break;
        }
    }

    /// <summary>
    /// Each player gets at most one announcement, however often its id appears in the array.
    /// </summary>
    private void ShowTargetedAnnouncement(uint[] playerIdArray, string announcement, bool showBustButton)
    {
        foreach (GameObject player in players)
        {
            for (int i = 0; i < playerIdArray.Length; i++)
            {
                if (playerIdArray[i] == player.GetComponent<NetworkIdentity>().netId)
                {
                    playerConnection = player.GetComponent<NetworkIdentity>().connectionToClient;
                    announcements.TargetAnnouncement(playerConnection, announcement, showBustButton);
                    break;
                }
            }
        }
    }

    [ClientRpc]
    private void RpcEndAnnouncement()
    {
        viewManager.EndAnnouncement();
    }

    [ClientRpc]
    public void RpcPlaceCardInPlaceholder(uint objectId, string cardValue, GameObject currentPlayerGameObj)
    {
        GameObject cardObj = findGOByNetId(objectId);

        // An 8 goes to the player object's second child and a Q to its first. Any other value
        // leaves the card where it is.
        if (cardValue == "8")
        {
            cardObj.transform.position = currentPlayerGameObj.transform.GetChild(1).position;
            cardObj.transform.rotation = currentPlayerGameObj.transform.GetChild(1).rotation;

            cardObj.GetComponent<Maneeri>().cardInPlaceholder = true;
        } else if (cardValue == "Q")
        {
            cardObj.transform.position = currentPlayerGameObj.transform.GetChild(0).position;
            cardObj.transform.rotation = currentPlayerGameObj.transform.GetChild(0).rotation;
        }
    }

    [ClientRpc]
    private void RpcUpdateEventLog(string eventLogEntry)
    {
        viewManager.UpdateEventLog(eventLogEntry);
    }

    [ClientRpc]
    private void RpcStartSlapper()
    {
        slapperButton.GenerateSlapper();
        slapperButton.ShowCanvas();
    }

    // SERVER RECEIVERS
    // Function for getting response from a player client when slapper winner has been determined
    [Server]
    public void SlapperPlayerDone(uint playerId)
    {
        // The event ends when every entry is completed, and the player whose report completed the
        // set is the loser. Until then, finished players see who is still searching.
        bool eventFinished = true;
        EventPlayerInfo drinkingPlayer = new EventPlayerInfo();

        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            if (eventPlayerData[i].playerId == playerId)
            {
                eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = true, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false };

                //Get last player for filling data in for the event end method
                drinkingPlayer = eventPlayerData[i];
            }
            else if (!eventPlayerData[i].completed)
            {
                eventFinished = false;
            }
        }

        if (eventFinished)
        {
            losingPlayers.Add(drinkingPlayer);
            EventEnded("Slapper");
        }
        else
        {
            UpdateEvent("Slapper");
        }
    }

    // Function for getting race bets from client
    public void PlaceBets(string suit)
    {
        // Runs on a client. The request reaches the server through the local PlayerManager.
        playerManager.CmdPlaceBets(suit);
    }

    [Server]
    public void PlaceHorseBet(uint playerId, string suit)
    {
        // Bets are recorded until everyone has one. The result itself comes in through
        // raceEndedResults.
        bool eventFinished = true;

        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            if (eventPlayerData[i].playerId == playerId)
            {
                eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = true, suit = suit, targetPlayer = 0, votesReceived = 0, agreed = false };
            }
            else if (!eventPlayerData[i].completed)
            {
                eventFinished = false;
            }
        }

        if (eventFinished)
        {
            // Closes the waiting announcement once the last bet is in.
            RpcEndAnnouncement();
        } else
        {
            UpdateEvent("HorseBets");
        }
    }

    // Function that handles race ending in event class
    public void raceEndedResults(string suit)
    {
        // Every player whose bet differs from the winning suit loses, including one whose suit is
        // still empty.
        foreach (EventPlayerInfo i in eventPlayerData)
        {
            if (i.suit != suit) { losingPlayers.Add(i); }
        }

        EventEnded("Race");
    }

    // Function that handles 'drink a player' response from client
    public void GiveDrinks(uint playerId, int drinks)
    {
        playerManager.CmdGiveDrinks(playerId, drinks);
    }

    // Function that handles data saving when drinks are assigned
    [Server]
    public void DrinksGiven(uint targetPlayer, int drinks)
    {
        // Add the now drinking player to the losing players list
        foreach (EventPlayerInfo i in eventPlayerData)
        {
            // targetPlayer must be a listed player id, since GiveDrinks in EventEnded reads index
            // 0.
            if (i.playerId == targetPlayer)
            {
                losingPlayers.Add(i);
                break;
            }
        }
        EventEnded("GiveDrinks", drinks);
    }

    // Function for getting drinker vote from client
    public void GiveVotes(uint playerId)
    {
        playerManager.CmdGiveVotes(playerId);
    }

    // Function that handles response received from player and checks whether
    // all players of the event have sent a response yet
    [Server]
    public void PlaceVote(uint playerId, uint targetId)
    {
        bool voteFinished = true;

        if (!statistics)
        {
            statistics = FindObjectOfType<Statistics>();
        }
        
        // Update voted for statistic
        statistics.UpdateInteractions(playerId, targetId, "giveVotes", 1);
        // Counted on every vote, so a revote after a tie adds to these statistics again.
        statistics.UpdateStats(targetId, "votesReceived", 1);

        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            // Update completed list
            if (eventPlayerData[i].playerId == playerId)
            {
                eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = true, suit = "", targetPlayer = targetId, votesReceived = 0, agreed = false };
            }
            else if (!eventPlayerData[i].completed)
            {
                voteFinished = false;
            }
        }


        // Results are checked only once everyone has voted. Until then, finished voters see who is
        // still pending.
        if (voteFinished)
        {
            RpcEndAnnouncement();
            CheckVoteResults();
        } else
        {
            UpdateEvent("Voting");
        }
    }

    // Function that gets the winner for the vote event
    // Happens only when everyone has done voting
    [Server]
    private void CheckVoteResults()
    {

        // Increment between players with the same amount of votes
        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            // Tallies votes: each player's targetPlayer adds one to the matching entry. With A, C
            // and D voting for B and B voting for C, B ends at 3 and C at 1. targetPlayer is
            // carried over so entries replaced earlier still count their own vote.
            for (int j = 0; j < eventPlayerData.Count; j++)
            {
                if (eventPlayerData[j].playerId == eventPlayerData[i].targetPlayer)
                {
                    eventPlayerData[j] = new EventPlayerInfo { playerName = eventPlayerData[j].playerName, playerId = eventPlayerData[j].playerId, completed = true, suit = "", targetPlayer = eventPlayerData[j].targetPlayer, votesReceived = eventPlayerData[j].votesReceived + 1, agreed = false };

                    break;
                }
            }
        }

        // Counter for most vote received
        int biggestVote = 0;

        EventPlayerInfo winnnerPlayer = new EventPlayerInfo { playerName = "placeholder", playerId = 1241, completed = true, suit = "",
            targetPlayer = 1231, votesReceived = 0, agreed = false };

        bool tie = false;
        
        // Get the biggest vote amount
        foreach (EventPlayerInfo i in eventPlayerData)
        {
            if (i.votesReceived > biggestVote) {
                biggestVote = i.votesReceived;
                winnnerPlayer = i;
            }
        }

        // Check whether there is a tie for biggest vote
        foreach (EventPlayerInfo i in eventPlayerData)
        {
            // Any other player on the same top count makes a tie.
            if(i.votesReceived == biggestVote && i.playerId != winnnerPlayer.playerId)
            {
                tie = true;
            }
        }

        if (!tie)
        {
            losingPlayers.Add(winnnerPlayer);
            EventEnded("Voting");
        } else
        {
            // The first tie restarts voting with cleared flags, and the second picks a loser at
            // random. revotingAmount is reset in EventEnded.
            revotingAmount++;

            if (revotingAmount < 2)
            {
                clearEventPlayerData();

                announcementText = "It's a tie! Voting starting again!";
                announcements.MakeAnnouncement("EventStarting", announcementText);

                // Shown to all clients, like the first voting window.
                RpcShowWindow("Voting", 3, "");
            } else
            {
                announcementText = "It's a tie again! Assigning a random player instead!";
                announcements.MakeAnnouncement("EventStarting", announcementText);

                // Next(Count) returns 0 to Count - 1, so every player is equally likely.
                int number = new System.Random().Next(eventPlayerData.Count);

                losingPlayers.Add(eventPlayerData[number]);
                EventEnded("Voting");
            }
        }
    }

    private void clearEventPlayerData()
    {
        // Keeps names, ids and list order. Only the per-event fields go back to their defaults.
        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false };
        }
    }

    // GAMEOBJECT HANDLING
    // Function for notifying clients that a maneeri event needs its findGO handled
    // This is used for adding the Maneeri script to the card object without messing with the netIdentity
    [Server]
    public void ManeeriStarted(uint objectId)
    {
        // Marks this slapper as coming from a slapper card. EventEnded then tells clients to
        // finish the card, and ProcessTurnEnd does not advance the turn unless a 4 is being
        // played.
        maneeriCardId = objectId;
        maneeriSlapper = true;

        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false };
        }

        RpcStartSlapper();
    }

    [ClientRpc]
    private void RpcManeeriFinished(uint maneeriCardId)
    {
        findGOByNetId(maneeriCardId).GetComponent<Maneeri>().ManeeriFinished();
    }

    // Function for event chose category and hadnles sending this event towards the clients
    public void ChooseCategory(string category)
    {
        playerManager.CmdChooseCategory(category);
    }

    [Server]
    public void CategoryChosen(string category)
    {
        chosenCategory = category;

        foreach (NetworkConnection player in otherPlayerConns)
        {
            announcementText = currentPlayerData.playerName + " has chosen the category " + chosenCategory;
            announcements.TargetAnnouncement(player, announcementText, false);
        }

        if (!categoryScript)
        {
            categoryScript = FindObjectOfType<Categories>();
        }

        // A repeated category is not added again. The chooser then gets the first-answer window.
        categoryScript.RegisterCategory(category);
        TargetShowWindow(currentConnection, "CategoryFirstAnswer", 0, chosenCategory);
    }

    // Function for event chose category and handles player giving an answer
    public void SubmitAnswer(string answer)
    {
        playerManager.CmdGiveAnswer(answer);
    }

    [Server]
    public void AnswerGiven(uint netId,  string answer)
    {
        if (!categoryScript)
        {
            categoryScript = FindObjectOfType<Categories>();
        }
        // Check if answer was unique
        if(categoryScript.RegisterAnswer(answer))
        {
            // Register last player
            categoryScript.RegisterLastPlayer(netId);

            // Get nextPlayer ID to iterate over
            uint nextPlayerId = 0;
            // The turn passes to the next entry of eventPlayerData, wrapping to the first: with
            // players a, b and c, an answer from c hands the turn to a. nextPlayer keeps the
            // current player's connection when no player object matches the id.
            NetworkConnection nextPlayer = currentConnection;

            for (int i = 0; i < eventPlayerData.Count; i++)
            {
                if (netId == eventPlayerData[i].playerId)
                {
                    if (i+1 < eventPlayerData.Count)
                    {
                        nextPlayerId = eventPlayerData[i+1].playerId;
                    }
                    else
                    {
                        nextPlayerId = eventPlayerData[0].playerId;
                    }
                }
            }

            playerInTurn = nextPlayerId;

            // Get player connection for next player server-side
            foreach (GameObject player in players)
            {
                if (nextPlayerId == player.GetComponent<NetworkIdentity>().netId)
                {
                    nextPlayer = player.GetComponent<NetworkIdentity>().connectionToClient;
                }
            }

            // Set information window for the next player
            TargetShowWindow(nextPlayer, "CategoryAnswer", 0, answer);

            // Start timer for next player
            TargetStartTimer(nextPlayer);
            
            UpdateEvent("Categories");
        } else
        {
            // Handle wrong answer for the event ending
            foreach (EventPlayerInfo i in eventPlayerData)
            {
                // A repeated answer, compared exactly as a string, makes the answering player
                // lose.
                if (i.playerId == netId) { losingPlayers.Add(i); break; }
            }

            EventEnded("Categories");
        }
    }

    [TargetRpc]
    private void TargetStartTimer(NetworkConnection playerConn)
    {
        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
        }
        viewManager.StartTimer();
    }

    // Function for event chose category and handles player losing category event from client
    public void CategoryTimeUp()
    {
        playerManager.CmdCategoryTimeOut();
    }

    [Server]
    public void CategoryTimeOut()
    {
        foreach (EventPlayerInfo i in eventPlayerData)
        {
            // Whoever was awaited when the time ran out drinks.
            if (i.playerId == playerInTurn)
            {
                losingPlayers.Add(i);
                break;
            }
        }

        EventEnded("Categories");
    }

    [ClientRpc]
    private void RpcDisableBustButton()
    {
        viewManager.HideBustButton();
    }

    public void BustPlayer()
    {
        playerManager.CmdBustPlayer();
    }

    [Server]
    public void PlayerBusted(uint playerId)
    {
        // Saved so BustAgreementGiven can make the buster drink if the bust is rejected.
        busterId = playerId;

        // Gets the list of all given answers, last answer given and last player name
        List<string> answerList = categoryScript.GetAnswerList();
        string lastAnswer = categoryScript.GetLastAnswer();

        // Gets last given answer and the player name of that player
        uint lastPlayer = categoryScript.GetLastPlayer();
        string lastPlayerName = "";

        foreach (EventPlayerInfo i in eventPlayerData)
        {
            if (i.playerId == lastPlayer)
            {
                lastPlayerName = i.playerName;
                break;
            }
        }

        RpcPlayerBusted(answerList, lastAnswer, lastPlayerName);
    }

    [ClientRpc]
    private void RpcPlayerBusted(List<string> answerList, string lastAnswer, string lastPlayerName)
    {
        viewManager.ShowEventResults(answerList, lastAnswer, lastPlayerName);
    }

    public void BustAgreement(bool agreement)
    {
        playerManager.CmdBustAgree(agreement);
    }

    [Server]
    public void BustAgreementGiven(uint playerId, bool agreement)
    {
        // Counter for hom many players agree to the bust
        int agreeCounter = 0;

        // Boolean to store if everyone has submitted
        bool everyoneSubmitted = true;

        EventPlayerInfo lastPlayer = new EventPlayerInfo();
        EventPlayerInfo busterPlayer = new EventPlayerInfo();

        // The voter's entry is replaced before it is read, so this vote is counted at once.
        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            if (eventPlayerData[i].playerId == playerId)
            {
                eventPlayerData[i] = new EventPlayerInfo { playerName = eventPlayerData[i].playerName, playerId = eventPlayerData[i].playerId, completed = true, suit = "", targetPlayer = 0, votesReceived = 0, agreed = agreement };
            }
            else if (!eventPlayerData[i].completed)
            {
                everyoneSubmitted = false;
            }

            // Count the submitted agreements
            if (eventPlayerData[i].agreed)
            {
                agreeCounter++;
            }

            // Save important variables for the contand
            if (eventPlayerData[i].playerId == categoryScript.GetLastPlayer())
            {
                lastPlayer = eventPlayerData[i];
            }

            if (eventPlayerData[i].playerId == busterId)
            {
                busterPlayer = eventPlayerData[i];
            }
        }

        // Check if event needs to be ended
        if (everyoneSubmitted)
        {
            // Half or more agreeing makes the last answerer drink, and fewer makes the buster
            // drink. With 4 players, 2 agreeing votes are enough; with 5, it takes 3.
            if (agreeCounter >= (eventPlayerData.Count / 2f))
            {
                losingPlayers.Add(lastPlayer);
                EventEnded("Categories");
            } else
            {
                losingPlayers.Add(busterPlayer);
                EventEnded("Categories");
            }
        }
    }

    // Function for choos a player event returns the choosen player to the server
    public void ChooseLady(uint playerId)
    {
        playerManager.CmdChooseLady(playerId);
    }

    [Server]
    public void AssignLady(uint playerId)
    {

        // First call of a split: the first pick gets splitlady1, and the issuer is asked for the
        // second.
        if (splitlady1 != "")
        {
            lobby.LadyGivenToPlayer(playerId, currentPlayerData.playerId, splitlady1);
            splitlady1 = "";
            firstChosenLady = playerId;

            // Notify issuer client to show the window again
            TargetShowWindow(currentConnection, "SplitLadies2", 0, "");
            return;
        }

        // Check if chosen lady was already chosen
        if (playerId == firstChosenLady)
        {
            // Picking the first lady again reopens the window instead of giving both halves to one
            // player.
            TargetShowWindow(currentConnection, "SplitLadies2", 0, "");
            return;
        }

        lobby.LadyGivenToPlayer(playerId, currentPlayerData.playerId, splitlady2);
        splitlady2 = "";
    }

    [Server]
    public void LadySplitDone(uint firstLady, uint secondLady)
    {
        // Entries are added in eventPlayerData order, then reversed if needed so the first lady
        // sits at index 0, as EventEnded expects.
        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            if (eventPlayerData[i].playerId == firstLady)
            {
                losingPlayers.Add(eventPlayerData[i]);
            }
            else if (eventPlayerData[i].playerId == secondLady)
            {
                losingPlayers.Add(eventPlayerData[i]);
            }
        }
        // The first chosen is the older lady
        if (losingPlayers[0].playerId != firstLady) losingPlayers.Reverse();

        EventEnded("SplitLadies");
    }

    public void StartCountdown()
    {
        playerManager.CmdStartCountdown();
    }


    [Server]
    public void CountdownStarted()
    {
        RpcStartCountdown();
        // Server-side time keeping for the waterfall starts here and grows in Update.
        timerActive = true;
    }

    [ClientRpc]
    private void RpcStartCountdown()
    {
        waterfall.startCountdown();
    }

    public void CancelCountdown()
    {
        playerManager.CmdCancelCountdown();
    }

    [Server]
    public void CountdownCanceled()
    {
        RpcCancelCountdown();
        timerActive = false;
        currentTime = 0;
    }

    [ClientRpc]
    public void RpcCancelCountdown()
    {
        waterfall.CancelCountdown();
    }

    public void StopWaterfallTurn()
    {
        playerManager.CmdStopWaterfallTurn();
    }

    [ClientRpc]
    private void RpcStartWaterfall(int currentPlayer)
    {
        waterfall.startWaterfall(eventPlayerData, currentPlayer);
    }


    [TargetRpc]
    private void TargetGiveWaterfallStartButton(NetworkConnection target)
    {
        waterfall.giveStartButton();
    }

    [Server]
    public void WaterfallTurnEnded(uint playerId)
    {
        RpcWaterfallTurnEnded(playerId);

        // Check if current waterfall went through everyone
        waterfallPlayersLeft -= 1;
        if (waterfallPlayersLeft <= 0)
        {
            // Reset timer for initial draw
            timerActive = false;
            // Takes 5 seconds off the reported time, so 17.2 accumulated is shown as 12.2. This
            // must come before EventEnded, which reads currentTime and then resets it.
            currentTime -= 5;
            EventEnded("Waterfall");

            // Clients are told the waterfall is over only after the result is announced.
            RpcWaterfallFinished();
        } else
        {
            // Save network connection for next player
            NetworkConnection nextPlayerNetConn = FindNextPlayerConnection(playerId);

            TargetWaterfallNextPlayer(nextPlayerNetConn);
        }
    }

    [Server]
    private NetworkConnection FindNextPlayerConnection(uint playerId)
    {
        // Same wrap-around as in AnswerGiven. Returns null when no player object has the next id.
        uint nextPlayerId = 0;

        for (int i = 0; i < eventPlayerData.Count; i++)
        {
            if (playerId == eventPlayerData[i].playerId)
            {
                if (i+1 < eventPlayerData.Count)
                {
                    nextPlayerId = eventPlayerData[i+1].playerId;
                } else
                {
                    nextPlayerId = eventPlayerData[0].playerId;
                }
            }
        }

        // Find the network connection of the player
        foreach (GameObject player in players)
        {
            if (nextPlayerId == player.GetComponent<NetworkIdentity>().netId)
            {
                return player.GetComponent<NetworkIdentity>().connectionToClient;
            }
        }

        return null;
    }

    [TargetRpc]
    public void TargetWaterfallNextPlayer(NetworkConnection target)
    {
        waterfall.nextPlayerInTurn();
    }

    [ClientRpc]
    private void RpcWaterfallTurnEnded(uint playerId)
    {
        waterfall.turnEnded(playerId);
    }

    [ClientRpc]
    private void RpcWaterfallFinished()
    {
        waterfall.WaterfallEnded();
    }

    // Function for adding a new rule from the King on the server
    public void AddRule(string newRule)
    {
        playerManager.CmdAddRule(newRule);
    }

    /// <summary>
    /// Clients store the rule before the event ends. The event ends with 0 drinks and the rule text
    /// as eventInfo.
    /// </summary>
    [Server]
    public void AddNewRule(string newRule)
    {
        // Tell the clients to update the slapper rule for placed cards
        RpcNewRule(newRule);
        // End event after update
        EventEnded("KingRule", 0, newRule);
    }

    [ClientRpc]
    private void RpcNewRule(string newRule)
    {
        if (!kingRules)
        {
            kingRules = FindObjectOfType<KingRuleManager>();
        }
        kingRules.SetNewRule(newRule);
    }

    public void NewLady()
    {
        // Put the Lady who did the event on the losingPlayers list
        losingPlayers.Add(currentplayerEventData);

        // With 0 drinks, becoming a Lady only shows the result window, with 0 as the amount.
        EventEnded("TheLady", 0);
    }

    [Server]
    public void SplitTheLadies(string lady1, string lady2)
    {
        // Kept until AssignLady hands them out, one pick at a time.
        splitlady1 = lady1;
        splitlady2 = lady2;
        TargetShowWindow(currentConnection, "SplitLadies", 0, "");
    }

    // Function for Snitching on a player in the UI
    public void Snitch(uint targetId, int ruleNumber, int amount)
    {
        playerManager.CmdSnitch(targetId, ruleNumber, amount);
    }

    [Server]
    public void StartSnitchVote(uint playerId, uint targetId, int ruleNumber, int amount)
    {
        Debug.Log("snitching started on server");

        // If event is already in progress and started by someone else, stop.
        if (snitchVoteInProgress == true)
        {
            // A second snitch while one is open is ignored, not queued.
            return;
        }

        //Save the stats in easy fetchable variables
        snitchVoteInProgress = true;
        snitchPlayerId = playerId;
        snitchTargetId = targetId;
        snitchRuleNumber = ruleNumber;
        snitchRuleAmount = amount;

        // Create announcement string for int values
        string playerName = "";
        snitchTargetName = "";

        snitchPlayerData.Clear();

        foreach (EventPlayerInfo i in eventPlayerData)
        {
            // A fresh copy of every player with cleared flags, so the vote does not touch
            // eventPlayerData.
            snitchPlayerData.Add(new EventPlayerInfo { playerName = i.playerName, playerId = i.playerId, completed = false, suit = "", targetPlayer = 0, votesReceived = 0, agreed = false });

            if (i.playerId == snitchPlayerId) { playerName = i.playerName; }

            if (i.playerId == snitchTargetId) { snitchTargetName = i.playerName; }
        }

        // Create announcement and show vote window
        string announcement = playerName + " snitched on " + snitchTargetName + "!\r\n" + "Rule: " + snitchRuleNumber + "\r\n" + "Number of times: " + snitchRuleAmount;
        Debug.Log("snitching vote starting with text: " + announcement);


        // Use RPC because this will update synchronously for all players
        RpcShowWindow("Snitch", 0, announcement);
    }

    public void SnitchVote(bool agreement)
    {
        playerManager.CmdSnitchVote(agreement);
    }

    [Server]
    public void ProcessSnitchVote(uint playerId, bool agreement)
    {
        Debug.Log("processing vote with value: " + agreement);
        // Default values for deciding the event outcome
        int agreedCounter = 0;
        bool allVoted = true;

        for (int i = 0; i < snitchPlayerData.Count; i++)
        {
            if (snitchPlayerData[i].playerId == playerId)
            {
                snitchPlayerData[i] = new EventPlayerInfo { playerName = snitchPlayerData[i].playerName, playerId = snitchPlayerData[i].playerId, completed = true, suit = "", targetPlayer = 0, votesReceived = 0, agreed = agreement };
            }
            else if (!snitchPlayerData[i].completed)
            {
                allVoted = false;
            }

            if (snitchPlayerData[i].agreed)
            {
                agreedCounter += 1;
            }
        }

        if (allVoted)
        {
            Debug.Log(playerId + " was the last player.");
            // Same majority rule as busts: with 4 voters, 2 agreeing votes pass.
            if (agreedCounter >= (snitchPlayerData.Count / 2f))
            {
                Debug.Log("Guilty.");
                // If more agreeing votes than not -> finish the vote with new information
                ProcessSnitching(true);
            } else
            {
                Debug.Log("Not guilty.");
                // If not enough votes, reset and finish the event
                ProcessSnitching(false);
            }

            // Cleared only after all have voted, so further snitching stays blocked until then.
            snitchVoteInProgress = false;
        }
    }

    [Server]
    public void ProcessSnitching(bool result)
    {
        if (result == false)
        {
            // Set announcement text for snitching event loss
            print("Snitch vote did not pass");
            announcementText = "The jury has deemed " + snitchTargetName + " not guilty.";
            announcements.MakeAnnouncement("EventEnded", announcementText);
        }
        else
        {
            Debug.Log("Adding stats.");
            
            //Add statistics manually because the drink gifting method is not used
            statistics.UpdateStats(snitchTargetId, "rulesBroken", snitchRuleAmount);
            statistics.UpdateStats(snitchPlayerId, "timesSnitched", snitchRuleAmount);
            
            // Set string for announcement
            string snitchTargetName = "";

            // Set aside the losers of an event in progress
            List<EventPlayerInfo> eventLosers = new List<EventPlayerInfo>(losingPlayers);
            // Losers of an event in progress are set aside because AssignLadyDrinks reads
            // losingPlayers to find losing ladies. They are restored right after. roundOver false
            // there keeps roundsAsLady unchanged.
            losingPlayers.Clear();

            // Assign target a losing role to drink
            foreach (EventPlayerInfo i in eventPlayerData)
            {
                if (i.playerId == snitchTargetId)
                {
                    losingPlayers.Add(i);
                    snitchTargetName = i.playerName;
                }
            }

            // Lady drinks
            AssignLadyDrinks(true, ruleBreakDrinks, false);

            // Clear list contents and give the event in progress its losers back
            losingPlayers.Clear();
            losingPlayers.AddRange(eventLosers);

            // Create client network connection variable for announcements
            NetworkConnection clientConnection = null;

            // Target announcement for each player to display information correctly
            Debug.Log("Dispatching announcements.");
            foreach (GameObject player in players)
            {
                clientConnection = player.GetComponent<NetworkIdentity>().connectionToClient;

                // Check out for target to correctly display who ended up drinking
                if (snitchTargetId == player.GetComponent<NetworkIdentity>().netId)
                {
                    // Assign target with drink task
                    TargetShowWindow(clientConnection, "FailedTask", 0, "The jury deemed you guilty. Drink " + snitchRuleAmount * ruleBreakDrinks);
                }
                else
                {
                    // Send announcement to others
                    announcements.TargetedAnnouncementWithTimer(clientConnection, snitchTargetName + " was deemed guilty. They get to drink " + snitchRuleAmount * ruleBreakDrinks);
                }
            }
        }
    }

    private void Update()
    {
        // Timer for waterfall
        if (timerActive)
        {
            // Runs on every instance, but timerActive is set only by the server-side countdown
            // methods.
            currentTime += Time.deltaTime;
        }
    }
}
