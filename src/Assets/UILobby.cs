/*
 * Keeps the shared roster of players for a networked card game and drives it from lobby to table.
 * The server owns playerList, a Mirror SyncList of PlayerData entries, and edits it as players
 * join, toggle ready, leave, get seated and take cards. Every edit replaces a whole entry at an
 * index so the change reaches clients. Client RPCs then load the game scene, seat and rotate
 * player objects, label seats, and move or discard card objects. The lady logic tracks up to two
 * queen holders in firstLady and secondLady, uses new PlayerData() as an empty slot, and reports
 * changes to an EventHandler found in the scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Mirror;
using System.Collections.Generic;
using System.Linq;

public class UILobby : NetworkBehaviour
{

    [SerializeField] Button readyButton;
    [SerializeField] Button startGameButton;
    [SerializeField] Button quitGameButton;
    /// <summary>
    /// Read only in StartGame; if its text parses as an integer it replaces numberOfLadies,
    /// otherwise the current value stays.
    /// </summary>
    [SerializeField] InputField LadyCountField;

    /// <summary>
    /// How many queens may be held at once: 1 moves the single lady from holder to holder, and any
    /// other value allows two holders and the split logic.
    /// </summary>
    [SerializeField] private int numberOfLadies = 2;

    /// <summary>
    /// Current lady holders, with new PlayerData() meaning an empty slot, tested with Equals; when
    /// a holder is cleared only its playerId is used, because RemoveLadyStatus looks up the live
    /// list entry.
    /// </summary>
    [SerializeField] private PlayerData firstLady;
    [SerializeField] private PlayerData secondLady;

    /// <summary>
    /// Each change writes a whole new PlayerData at an index, and the list index doubles as the
    /// seat number used by PlacePlayers, EnablePlayerNames and CardAssignedToPlayer.
    /// </summary>
    [SerializeField] public readonly SyncList<PlayerData> playerList = new SyncList<PlayerData>();
    /// <summary>
    /// Reused buffer that getPlayerList refills on every call.
    /// </summary>
    public List<PlayerData> normalPlayerList = new List<PlayerData>();
    /// <summary>
    /// Fixed UI slots: slot i shows playerList[i] and slots beyond the list length are disabled.
    /// </summary>
    [SerializeField] private LobbyPlayerCard[] lobbyPlayerCards;

    [SyncVar] public bool gameInProgress;
    GameObject playerMatch;

    private int playerCount;
    private EventHandler eventHandler;

    public static UILobby instance;
    private ViewManager viewManager;
    /// <summary>
    /// Kept as a field, so any index above 5 in PlacePlayers reuses the position computed for index
    /// 5.
    /// </summary>
    private Vector3 newPosition;

    private bool objectsSpawned = false;
    #region START-UP
    // Calls the RPC to load the game scene for all clients from the server
    public void StartGame()
    {
        if (!isServer)
        {
            return;
        }
        // A non-numeric or empty field keeps the previous numberOfLadies, which starts at 2.
        if (int.TryParse(LadyCountField.text, out int ladies))
        {
            numberOfLadies = ladies;
        }
        // The RPC is sent before the flag is set; gameInProgress then reaches clients as a
        // SyncVar.
        RpcStartGame();
        gameInProgress = true;
    }
    // Loads the game scene for all clients
    [ClientRpc]
    private void RpcStartGame()
    {
        SceneManager.LoadScene("MainScene", LoadSceneMode.Single);
        // Hides the first child of this object so the lobby UI disappears while the object itself
        // persists into the game scene.
        transform.GetChild(0).gameObject.SetActive(false);
        quitGameButton.gameObject.SetActive(true);
    }
    // Called when host creates the lobby, no other clients are connected at this point
    private void Start()
    {
        // Set first so other scripts can reach the lobby through UILobby.instance.
        instance = this;

        // This is to keep the gameObject regardless of the scenes that are being loaded
        DontDestroyOnLoad(transform.gameObject);

        // This is to do things when the scene is finished loading
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    // Stops doing things on scene loads once the lobby is gone
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    // Calls the LobbyPlayerCard that pressed the button
    public void ToggleReady()
    {
        PlayerManager.localPlayer.SetReady();
    }

    // This is called every time a new scene has been loaded
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "MainScene")
        {
            // Spawns the scene's networked objects once MainScene has loaded.
            NetworkServer.SpawnObjects();
        }
        // Runs for every loaded scene, not only MainScene, and expects a ViewManager in it; the
        // list passed is the shared normalPlayerList buffer.
        FindObjectOfType<ViewManager>().SetupSnitchingWindow(getPlayerList());
    }
    // Toggles the players Ready status
    [Server]
    public void TogglePlayerReady(uint netId)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playerId == netId)
            {
                // The entry is replaced rather than edited in place so the SyncList registers the
                // change; every field carries over and only isReady is flipped.
                playerList[i] = new PlayerData
                {
                    playerName = playerList[i].playerName,
                    playerId = playerList[i].playerId,
                    isReady = !playerList[i].isReady,
                    playerPos = playerList[i].playerPos,
                    placeholderQ = playerList[i].placeholderQ,
                    placeholder8 = playerList[i].placeholder8,
                    isLady = playerList[i].isLady
                };
                // Stops at the first match; a netId not in the list changes nothing.
                return;
            }
        }
    }
    // Brings the lobby's player cards up to date whenever playerList changes
    public void HandleLobbyPlayersStateChanged(SyncList<PlayerData>.Operation op, int index, PlayerData oldItem, PlayerData newItem)
    {
        // Redraws every card on any list operation, ignoring op and index, so the cards always
        // follow the current list order.
        for (int i = 0; i < lobbyPlayerCards.Length; i++)
        {
            if (i < playerList.Count)
            {
                lobbyPlayerCards[i].UpdatePlayerCard(playerList[i]);
            }
            else
            {
                lobbyPlayerCards[i].DisablePlayerCard();
            }
        }
        // Start is allowed only when IsEveryoneReady holds.
        startGameButton.interactable = IsEveryoneReady();
    }
    private bool IsEveryoneReady()
    {
        // At least two players are required; for example, two players with one not ready gives
        // false, and two ready players gives true.
        if (playerList.Count < 2)
        {
            return false;
        }
        foreach (PlayerData player in playerList)
        {
            if (!player.isReady) return false;
        }
        return true;
    }
    // Called when new player has connected to the scene
    [Server]
    public void newPlayerJoined(string name, uint netId)
    {
        // New player joined the lobby can never be ready or a lady
        PlayerData newPlayer = new PlayerData
        {
            playerName = name,
            playerId = netId,
            isReady = false,
            playerPos = new Vector3(0, 0, 0),
            placeholderQ = "",
            placeholder8 = "",
            isLady = false
        };
        // Appending gives the newcomer the next seat index, which PlacePlayers later uses to seat
        // them.
        playerList.Add(newPlayer);
    }
    // Players stops hosting or clicks 'Quit game'
    public void Disconnect()
    {
       PlayerManager.localPlayer.DisconnectGame();
    }
    // Find correct player to remove from playerList in Server
    [Server]
    public void PlayerDisconnected(uint netId)
    {
       for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playerId == netId)
            {
                // Removal shifts every later player down one index, so their seats and name labels
                // change on the next placement.
                playerList.RemoveAt(i);
                return;
            }
        }
    }
    #endregion
    #region GAMESTATE
    // This is called every time an NetworkObject is spawned
    [Server]
    public void PlacePlayers()
    {
        // Sets the right positions for player objects.
        for (int i = 0; i < playerList.Count; i++)
        {
            // Seat coordinates depend on both index and player count. For example, with 4 players
            // index 0 goes to (-25, 15.5), 1 to (-34.5, 18.5), 2 to (-25, 22.5) and 3 to (-20,
            // 18.5); with 6 players index 0 moves to (-30, 15.5).
            if (i == 0)
            {
                if (playerList.Count == 6)
                {
                    newPosition = new Vector3(-30f, 15.5f, 0f);
                }
                else
                {
                    newPosition = new Vector3(-25f, 15.5f, 0f);
                }
            }
            if (i == 1)
            {
                if (playerList.Count == 2)
                {
                    newPosition = new Vector3(-25f, 22.5f, 0f);
                }
                else if (playerList.Count == 3)
                {
                    newPosition = new Vector3(-30f, 22.5f, 0f);
                }
                else
                {
                    newPosition = new Vector3(-34.5f, 18.5f, 0f);
                }
            }
            if (i == 2)
            {
                if (playerList.Count == 3)
                {
                    newPosition = new Vector3(-22f, 22.5f, 0f);
                }
                else if (playerList.Count == 4)
                {
                    newPosition = new Vector3(-25f, 22.5f, 0f);
                }
                else
                {
                    newPosition = new Vector3(-30f, 22.5f, 0f);
                }
            }
            if (i == 3)
            {
                if (playerList.Count == 4)
                {
                    newPosition = new Vector3(-20f, 18.5f, 0f);
                }
                else
                {
                    newPosition = new Vector3(-22f, 22.5f, 0f);
                }
            }
            // Indexes 4 and 5 occur only with five or more players, so their positions do not vary
            // with the count.
            if (i == 4)
            {
                newPosition = new Vector3(-20f, 18.5f, 0f);
            }
            if (i == 5)
            {
                newPosition = new Vector3(-22f, 15.5f, 0f);
            }
            // Storing the seat in the synced entry lets every client read the same position in
            // RpcPlacePlayers.
            playerList[i] = new PlayerData
            {
                playerName = playerList[i].playerName,
                playerId = playerList[i].playerId,
                isReady = playerList[i].isReady,
                playerPos = newPosition,
                placeholderQ = playerList[i].placeholderQ,
                placeholder8 = playerList[i].placeholder8,
                isLady = playerList[i].isLady
            };
        }
        // Sent only after every seat has been written into playerList.
        RpcPlacePlayers();
    }
    // Places every player object at the position stored for it on the server
    [ClientRpc]
    private void RpcPlacePlayers()
    {
        GameObject[] playerObjects;
        // Player objects are found by tag and matched to list entries by netId, so placement does
        // not depend on spawn order.
        playerObjects = GameObject.FindGameObjectsWithTag("Player");

        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
        }
        // Labels are set before positions, from the same list order.
        EnablePlayerNames(playerList.Count);

        for (int i = 0; i < playerList.Count; i++)
        {
            foreach (GameObject player in playerObjects)
            {
                if (player.GetComponent<NetworkIdentity>().netId == playerList[i].playerId)
                {
                    player.transform.position = playerList[i].playerPos;
                    // Sets the angle of the player object

                    if (playerList.Count == 4)
                    {
                        if (i == 1 || i == 3)
                        {
                            player.transform.rotation = Quaternion.identity;
                        }
                    } else if (playerList.Count >= 5 && (i == 1 || i == 4))
                    {
                        player.transform.rotation = Quaternion.identity;
                    }
                    break;
                }
            }
        }
    }

    // Enables the playernames according to amount of players, has to be clientBased 
    private void EnablePlayerNames(int playerCount)
    {
        // Cached on first use because this object outlives scene loads.
        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
            Debug.Log(viewManager);
            Debug.Log(viewManager.PlayerBottomMidName);
        }

        // Only counts 1 to 6 are handled; any other count leaves every label unchanged.
        switch (playerCount)
        {
            case 1:
                viewManager.PlayerBottomMidName.SetActive(true);
                viewManager.PlayerBottomMidName.GetComponent<Text>().text = playerList[0].playerName;
                break;
            case 2:
                viewManager.PlayerBottomMidName.SetActive(true);
                viewManager.PlayerTopMidName.SetActive(true);
                viewManager.PlayerBottomMidName.GetComponent<Text>().text = playerList[0].playerName;
                viewManager.PlayerTopMidName.GetComponent<Text>().text = playerList[1].playerName;
                break;
            case 3:
                viewManager.PlayerBottomMidName.SetActive(true);
                viewManager.PlayerTopLeftName.SetActive(true);
                viewManager.PlayerTopRightName.SetActive(true);
                viewManager.PlayerBottomMidName.GetComponent<Text>().text = playerList[0].playerName;
                viewManager.PlayerTopLeftName.GetComponent<Text>().text = playerList[1].playerName;
                viewManager.PlayerTopRightName.GetComponent<Text>().text = playerList[2].playerName;
                break;
            case 4:
                viewManager.PlayerBottomMidName.SetActive(true);
                viewManager.PlayerTopMidName.SetActive(true);
                viewManager.PlayerLeftName.SetActive(true);
                viewManager.PlayerRightName.SetActive(true);
                viewManager.PlayerBottomMidName.GetComponent<Text>().text = playerList[0].playerName;
                viewManager.PlayerLeftName.GetComponent<Text>().text = playerList[1].playerName;
                viewManager.PlayerTopMidName.GetComponent<Text>().text = playerList[2].playerName;
                viewManager.PlayerRightName.GetComponent<Text>().text = playerList[3].playerName;
                break;
            case 5:
                viewManager.PlayerBottomMidName.SetActive(true);
                viewManager.PlayerLeftName.SetActive(true);
                viewManager.PlayerTopLeftName.SetActive(true);
                viewManager.PlayerTopRightName.SetActive(true);
                viewManager.PlayerRightName.SetActive(true);
                viewManager.PlayerBottomMidName.GetComponent<Text>().text = playerList[0].playerName;
                viewManager.PlayerLeftName.GetComponent<Text>().text = playerList[1].playerName;
                viewManager.PlayerTopLeftName.GetComponent<Text>().text = playerList[2].playerName;
                viewManager.PlayerTopRightName.GetComponent<Text>().text = playerList[3].playerName;
                viewManager.PlayerRightName.GetComponent<Text>().text = playerList[4].playerName;
                break;

            // With six players the bottom-middle label is not used; index 0 takes the bottom-left
            // label instead.
            case 6:
                viewManager.PlayerBottomLeftName.SetActive(true);
                viewManager.PlayerLeftName.SetActive(true);
                viewManager.PlayerTopLeftName.SetActive(true);
                viewManager.PlayerTopRightName.SetActive(true);
                viewManager.PlayerRightName.SetActive(true);
                viewManager.PlayerBottomRightName.SetActive(true);
                viewManager.PlayerBottomLeftName.GetComponent<Text>().text = playerList[0].playerName;
                viewManager.PlayerLeftName.GetComponent<Text>().text = playerList[1].playerName;
                viewManager.PlayerTopLeftName.GetComponent<Text>().text = playerList[2].playerName;
                viewManager.PlayerTopRightName.GetComponent<Text>().text = playerList[3].playerName;
                viewManager.PlayerRightName.GetComponent<Text>().text = playerList[4].playerName;
                viewManager.PlayerBottomRightName.GetComponent<Text>().text = playerList[5].playerName;
                break;
        }

    }

    // Changes the player attributes for a player object whenever it gets a card
    [Server]
    public void CardAssignedToPlayer(string cardValue, int index, string cardName)
    {
        // Cached on first use; the queen branches report through it.
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        //sets the 8 or Q property of the player whoms card i touched
        if (cardValue == "8")
        {
            playerList[index] = new PlayerData
            {
                playerName = playerList[index].playerName,
                playerId = playerList[index].playerId,
                isReady = playerList[index].isReady,
                playerPos = playerList[index].playerPos,
                placeholderQ = playerList[index].placeholderQ,
                placeholder8 = playerList[index].placeholder8 + cardName,
                isLady = playerList[index].isLady
            };
        }
        else if (cardValue == "Q")
        {
            // Checks if player already has a lady
            if (playerList[index].isLady && numberOfLadies != 1)
            {
                // Must be read before RemoveLadyStatus clears placeholderQ.
                string transferToPlayer = playerList[index].placeholderQ;
                // Remove all hearts from players
                RemoveLadyStatus(firstLady);
                RemoveLadyStatus(secondLady);
                firstLady = new PlayerData();
                secondLady = new PlayerData();

                eventHandler.SplitTheLadies(transferToPlayer, cardName);
            }
            else
            {
                // Checks if some player already has a Queen
                if (firstLady.Equals(new PlayerData()))
                { // No lady has been assigned to a player so far
                    firstLady = playerList[index];
                }
                else if (numberOfLadies == 1)
                { // Only 1 queen is used, transfers the queen to next player who takes it. 
                    // The previous holder loses status and her queen is discarded first; if she is
                    // the taker herself, the entry is re-read after clearing and marked again
                    // below.
                    RemoveLadyStatus(firstLady);
                    firstLady = playerList[index];
                }
                else
                { // There is already 2 ladies out, so first becomes second, and current takes first
                    if (!firstLady.Equals(new PlayerData()) && secondLady.Equals(new PlayerData()))
                    {
                        secondLady = playerList[index];
                    }
                    else
                    {
                        RemoveLadyStatus(firstLady);
                        firstLady = secondLady;
                        secondLady = playerList[index];
                    }

                }
                // The taker is marked only in this branch, and the new queen's name is stored so
                // it can later be discarded by name.
                playerList[index] = new PlayerData
                {
                    playerName = playerList[index].playerName,
                    playerId = playerList[index].playerId,
                    isReady = playerList[index].isReady,
                    playerPos = playerList[index].playerPos,
                    placeholderQ = cardName,
                    placeholder8 = playerList[index].placeholder8,
                    isLady = true
                };
                eventHandler.NewLady();
            }
        }
    }

    /// <summary>
    /// Gives the queen cardName to player playerId. If that player is already firstLady while two
    /// ladies are allowed and secondLady is empty, the queen goes to currentPlayerId instead, as
    /// secondLady. Otherwise playerId is marked as lady, the card is moved to their seat, and
    /// LadySplitDone is reported whenever secondLady is set afterwards.
    /// </summary>
    [Server]
    public void LadyGivenToPlayer(uint playerId, uint currentPlayerId, string cardName)
    {
        // Set when the queen went to currentPlayerId, so the entry for playerId is left untouched.
        bool i = false;
        // The 2-for-1 lady transfer from player to player
        for (int p = 0; p < playerList.Count; p++)
        {
            if (playerId == playerList[p].playerId)
            {
                if (firstLady.Equals(new PlayerData()))
                { // No lady has been assigned to a player so far
                    firstLady = playerList[p];
                }
                else if (numberOfLadies != 1)
                {
                    if (!firstLady.Equals(new PlayerData()) && secondLady.Equals(new PlayerData()))
                    {
                        // When playerId already holds the first slot, currentPlayerId becomes
                        // secondLady instead.
                        if (firstLady.playerId == playerId)
                        {
                            for (int x = 0; x < playerList.Count; x++)
                            {
                                if (playerList[x].playerId == currentPlayerId)
                                {
                                    secondLady = playerList[x];
                                    i = true;
                                    playerList[x] = new PlayerData
                                    {
                                        playerName = playerList[x].playerName,
                                        playerId = playerList[x].playerId,
                                        isReady = playerList[x].isReady,
                                        playerPos = playerList[x].playerPos,
                                        placeholderQ = cardName,
                                        placeholder8 = playerList[x].placeholder8,
                                        isLady = true
                                    };
                                    moveLadyToPlayer(cardName, playerList[x].playerId);

                                    eventHandler.LadySplitDone(firstLady.playerId, currentPlayerId);
                                }
                            }
                        }
                        else
                        {
                            secondLady = playerList[p];
                        }

                    }
                }
                if (i) break;
                playerList[p] = new PlayerData
                {
                    playerName = playerList[p].playerName,
                    playerId = playerList[p].playerId,
                    isReady = playerList[p].isReady,
                    playerPos = playerList[p].playerPos,
                    placeholderQ = cardName,
                    placeholder8 = playerList[p].placeholder8,
                    isLady = true
                };
                moveLadyToPlayer(cardName, playerList[p].playerId);
                // Only the first slot is filled, so there is no split to report.
                if (secondLady.Equals(new PlayerData()))
                {
                    break;
                }
                eventHandler.LadySplitDone(firstLady.playerId, playerList[p].playerId);
                return;
            }

        }
    }
    /// <summary>
    /// Returns the same normalPlayerList object on every call, refilled from playerList, so a
    /// caller holding an earlier result sees it change on the next call.
    /// </summary>
    public List<PlayerData> getPlayerList()
    {
        normalPlayerList.Clear();
        foreach (PlayerData player in playerList)
        {
            normalPlayerList.Add(player);
        }
        return normalPlayerList;
    }

    /// <summary>
    /// Unknown ids yield new PlayerData(), the same empty value the lady slots use.
    /// </summary>
    public PlayerData getPlayerByPlayerId(uint netId)
    {
        foreach (PlayerData player in playerList)
        {
            if (player.playerId == netId)
            {
                return player;
            }
        }
        return new PlayerData();
    }
    [Server]
    private void RemoveLadyStatus(PlayerData player)
    {
        // Matches by playerId against the live list, so an older value held in firstLady or
        // secondLady still clears the current entry.
        for(int i = 0; i < playerList.Count; i++ )
        {
            // The discard RPC must be sent before placeholderQ is cleared, because the card is
            // found by that name.
            if (playerList[i].playerId == player.playerId)
            {
                // Discard previous lady
                RpcDiscardPlayerCard(playerList[i].placeholderQ);
                playerList[i] = new PlayerData
                {
                    playerName = playerList[i].playerName,
                    playerId = playerList[i].playerId,
                    isReady = playerList[i].isReady,
                    playerPos = playerList[i].playerPos,
                    placeholderQ = "",
                    placeholder8 = playerList[i].placeholder8,
                    isLady = false
                };
                return;
            }
        }
    }
    [ClientRpc]
    private void RpcDiscardPlayerCard(string cardName)
    {
        // The card is located by object name on each client, so queen names must match scene
        // object names.
        GameObject card = GameObject.Find(cardName);
        card.GetComponent<DragNDrop>().moveToDiscardPile(card);
    }

    // Moves the lady to the player, overriding her position, such that she is visible and stays in the same spot
    [Server]
    private void moveLadyToPlayer(string cardName, uint playerId)
    {
        // Both objects are passed to the RPC as GameObjects, which Mirror sends by network
        // identity, so the card must be a spawned networked object.
        GameObject card = GameObject.Find(cardName);
        GameObject[] playerObjects;
        playerObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject player in playerObjects)
        {
            if (playerId == player.GetComponent<NetworkIdentity>().netId)
            {
                RpcMoveCardToPlayer(card, player);
                return;
            }
        }
    }
    [ClientRpc]
    void RpcMoveCardToPlayer(GameObject card, GameObject player)
    {
            // The player's first child is the anchor where the queen is placed and oriented.
            card.transform.position = player.transform.GetChild(0).position;
            card.transform.rotation = player.transform.GetChild(0).rotation;
    } 
    #endregion
}
