/*
 * Acts as the per-player network object that carries a client's game actions to the server and the
 * server's card updates back to every client. Public wrappers and [Command] methods run on the
 * server and mostly hand off to a scene EventHandler, HorseRace, Pyramid or UILobby. Each of these
 * is found with FindObjectOfType the first time it is needed and then kept in a field. [ClientRpc]
 * methods then run on all clients to flip, move or discard cards, which are looked up by network
 * id. Joining, readiness and disconnecting pass through here to the lobby as well.
 */
using System;
using UnityEngine;
using Mirror;

public class PlayerManager : NetworkBehaviour
{
    TheLadyScript theLadyScript;
    /// <summary>
    /// Only x and y are used; the z of each discarded card comes from the stack depth kept on
    /// TheLadyScript.
    /// </summary>
    Vector3 discardPilePosition = new Vector3(-27.04999f, 19.54001f, 0.0f);
    EventHandler eventHandler;
    Announcements announcements;
    HorseRace race;
    Pyramid pyramid;
    /// <summary>
    /// Set in OnStartClient on the player this client owns, and null on this client until that has
    /// run.
    /// </summary>
    public static PlayerManager localPlayer;
    public int turnNumber;
    /// <summary>
    /// Read from PlayerPrefs on the owning client and sent to the server as an argument of
    /// CmdJoinGame.
    /// </summary>
    [SyncVar]
    [SerializeField] string playerName;
    public UILobby lobby;
    Maneeri maneeri;

    private void Awake()
    {
        // Keeps the player object alive across scene loads, so its network identity and the
        // localPlayer reference survive.
        DontDestroyOnLoad(gameObject.transform.gameObject);
    }

    public void FlipCard(uint objectId)
    {
        CmdFlipCard(objectId);
    }

    // Client tells the server they want to flip this card.
    [Command]
    void CmdFlipCard(uint objectId)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        // While an event or a snitch vote is running, the request is dropped with no message: no
        // flip, no move and no new event.
        if (eventHandler.eventInProgress || eventHandler.snitchVoteInProgress)
        {
            return;
        }

        // Flip, then discard, then start the event for this card on the server.
        RpcFlipCard(objectId);
        RpcMoveToDiscardPile(objectId);
        eventHandler.CmdEventStarted(objectId);
    }

    // Tell all clients to flip the card, then tell them to move it off the deck and to the discard pile.
    [ClientRpc]
    void RpcFlipCard(uint objectId)
    {
        findGOByNetId(objectId).GetComponent<Selectable>().faceUp = true;
    }

    // The client tells the server to discard the card.
    [Command]
    public void CmdDiscardCard(uint objectId)
    {
        RpcMoveToDiscardPile(objectId);
    }

    /// <summary>
    /// Runs on every client, and each client lowers its own TheLadyScript.discardPileStack. Each
    /// card therefore sits 0.03 lower on z than the one before: with the stack at 0, the first card
    /// gets z 0 and the next gets -0.03. Rotation is reset so the card lies square on the pile.
    /// </summary>
    [ClientRpc]
    void RpcMoveToDiscardPile(uint objectId)
    {
        if (!theLadyScript)
        {
            theLadyScript = FindObjectOfType<TheLadyScript>();
        }

        GameObject card = findGOByNetId(objectId);
        card.transform.position = new Vector3(discardPilePosition.x, discardPilePosition.y, theLadyScript.discardPileStack);
        card.transform.rotation = Quaternion.identity;
        theLadyScript.discardPileStack -= 0.03f;
        card.GetComponent<Selectable>().inDiscardPile = true;
    }

    [Command]
    public void CmdDragCard(uint objectId, Vector3 newPos)
    {
        MoveCard(objectId, newPos);
    }

    /// <summary>
    /// Marked [ClientRpc], so when the server calls it every client places the dragged card at
    /// newPos.
    /// </summary>
    [ClientRpc]
    void MoveCard(uint objectId, Vector3 newPos)
    {
        findGOByNetId(objectId).transform.position = newPos;
    }

    public void SlapperCompleted()
    {
        // Goes through localPlayer rather than this, so the server receives the netId of this
        // client's own player.
        localPlayer.CmdSlapperCompleted();
    }

    /// <summary>
    /// requiresAuthority = false lets a client invoke this on any player object; netId here is that
    /// object's id.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSlapperCompleted()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.SlapperPlayerDone(netId);
    }

    [Command(requiresAuthority = false)]
    public void CmdClickRaceCard(uint objectId)
    {
        GameObject card = findGOByNetId(objectId);
        // The flip is broadcast through the card's own UserInput component, and the race then
        // advances by that card's suit.
        card.GetComponent<UserInput>().RpcFlipRaceStackCard(objectId);

        if (!race)
        {
            race = FindObjectOfType<HorseRace>();
        }

        race.CardFlip(card.GetComponent<Selectable>().suit);
    }

    [Command(requiresAuthority = false)]
    public void CmdFlipRaceCard(GameObject card)
    {
        if (!race)
        {
            race = FindObjectOfType<HorseRace>();
        }

        race.CardFlip(card.GetComponent<Selectable>().suit);
    }

    [Command(requiresAuthority = false)]
    public void CmdPlaceBets(string suit)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.PlaceHorseBet(netId, suit);
    }

    [Command(requiresAuthority = false)]
    public void CmdGiveDrinks(uint playerId, int drinks)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.DrinksGiven(playerId, drinks);
    }

    [Command(requiresAuthority = false)]
    public void CmdGiveVotes(uint playerId)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.PlaceVote(netId, playerId);
    }

    [Command(requiresAuthority = false)]
    public void CmdAddRule(string newRule)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.AddNewRule(newRule);
    }

    [Command(requiresAuthority = false)]
    public void CmdChooseLady(uint playerId)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.AssignLady(playerId);
    }

    [Command(requiresAuthority = false)]
    public void CmdStartCountdown()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.CountdownStarted();
    }

    [Command(requiresAuthority = false)]
    public void CmdCancelCountdown()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.CountdownCanceled();
    }

    [Command(requiresAuthority = false)]
    public void CmdStopWaterfallTurn()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.WaterfallTurnEnded(netId);
    }

    [Command]
    public void CmdSelectCard(uint objectId, int position)
    {
        if (!pyramid)
        {
            pyramid = FindObjectOfType<Pyramid>();
        }

        // connectionToClient is passed on so Pyramid can tell which client made the selection.
        pyramid.CardSelected(objectId, position, connectionToClient);
    }

    [Command]
    public void CmdMakePyramidChoice(bool isRed)
    {
        if (!pyramid)
        {
            pyramid = FindObjectOfType<Pyramid>();
        }

        pyramid.MakeBet(isRed);
    }

    [Command(requiresAuthority = false)]
    public void CmdManeeriClicked(string cardValue, uint objectId)
    {
        if (!lobby)
        {
            lobby = FindObjectOfType<UILobby>();
        }

        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        // Starts the event only if the sender's placeholder8 contains this card value; otherwise
        // the click has no effect.
        if (lobby.getPlayerByPlayerId(netId).placeholder8.Contains(cardValue))
        {
            eventHandler.ManeeriStarted(objectId);
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdChooseCategory(string category)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.CategoryChosen(category);
    }

    [Command(requiresAuthority = false)]
    public void CmdGiveAnswer(string answer)
    {

        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.AnswerGiven(netId, answer);
    }

    [Command(requiresAuthority = false)]
    public void CmdCategoryTimeOut()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.CategoryTimeOut();
    }

    [Command(requiresAuthority = false)]
    public void CmdBustPlayer()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.PlayerBusted(netId);
    }

    [Command(requiresAuthority = false)]
    public void CmdBustAgree(bool agreement)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.BustAgreementGiven(netId, agreement);
    }

    [Command(requiresAuthority = false)]
    public void CmdSnitch(uint targetId, int ruleNumber, int amount)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.StartSnitchVote(netId, targetId, ruleNumber, amount);
    }

    [Command(requiresAuthority = false)]
    public void CmdSnitchVote(bool agreement)
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.ProcessSnitchVote(netId, agreement);
    }

    GameObject findGOByNetId(uint objectId)
    {
        // NetworkClient.spawned is a dictionary keyed by net id, so an id that is not spawned on
        // this side throws instead of returning null.
        return NetworkClient.spawned[objectId].gameObject;
    }

    // Related stuff for Mirror Boilerplate to handle starting the client

    public override void OnStartClient()
    {
        UILobby lobby = FindObjectOfType<UILobby>();

        if (isClient)
        {
            // Subscribe first, then replay the entries already in the list as OP_ADD with an empty
            // old value. This builds the lobby UI for players who joined before this client.
            lobby.playerList.Callback += lobby.HandleLobbyPlayersStateChanged;

            for (int i = 0; i < lobby.playerList.Count; i++)
            {
                lobby.HandleLobbyPlayersStateChanged(SyncList<PlayerData>.Operation.OP_ADD, i, new PlayerData(), lobby.playerList[i]);
            }
        }

        if (isLocalPlayer)
        {
            // Only the owning client sets localPlayer and sends the join request.
            localPlayer = this;
            playerName = PlayerPrefs.GetString("PlayerName");
            CmdJoinGame(lobby, playerName);
        }
    }

    [Command]
    void CmdJoinGame(UILobby lobby, string playerName)
    {
        lobby.newPlayerJoined(playerName, netId);
    }

    public void DisconnectGame()
    {
        // True only when the caller is also running the server, that is, the host.
        bool serverShutDown = false;

        if (isServer)
        {
            serverShutDown = true;
        }

        CmdDisconnectGame(serverShutDown);
    }

    [Command]
    void CmdDisconnectGame(bool shutDown)
    {
        // The server removes the player from the lobby before any client is told to disconnect.
        // When the host leaves, every client also destroys its lobby.
        UILobby.instance.PlayerDisconnected(netId);
        RpcDisconnectGame();

        if (shutDown)
        {
            RpcShutDownServer();
        }
    }



    [ClientRpc]
    void RpcDisconnectGame()
    {
        // The Rpc reaches every client, but ActuallyDisconnectPlayer acts only where this object
        // is the local player.
        ActuallyDisconnectPlayer();
    }

    public void ActuallyDisconnectPlayer()
    {
        if (isLocalPlayer)
        {
            lobby = FindObjectOfType<UILobby>();

            // A host stops both its server and its client, while any other client stops only its
            // client. In both cases the lobby object is destroyed afterwards.
            if (isServer)
            {
                NetworkManager.singleton.StopHost();
            }
            else
            {
                NetworkManager.singleton.StopClient();
            }

            Destroy(lobby.gameObject);
        }
    }

    [ClientRpc]
    void RpcShutDownServer()
    {
        // Every client destroys its lobby object; this method does not stop the client's
        // connection.
        lobby = FindObjectOfType<UILobby>();
        Destroy(lobby.gameObject);
    }

    public void SetReady()
    {
        GameObject networkManagerField = GameObject.Find("NetworkManager");
        NetworkManager networkManager = networkManagerField.GetComponent<NetworkManager>();
        CmdSetReady();
    }

    [Command]
    void CmdSetReady()
    {
        // The server keys the ready state by this player's netId.
        UILobby.instance.TogglePlayerReady(netId);
    }
}
