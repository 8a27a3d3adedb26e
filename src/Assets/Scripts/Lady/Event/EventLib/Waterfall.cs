using System;
using System.Collections;
using System.Collections.Generic;
using cakeslice;
using Mirror;
using UnityEngine;

public class Waterfall : NetworkBehaviour
{
    // Field for event player data
    List<EventPlayerInfo> playerData = new List<EventPlayerInfo>();

    // Variable for declaring whether the current player is startibg the waterfall
    private bool isStarting = false;

    // Script declerations
    private ViewManager viewManager;
    private UILobby lobby;

    // GameObject to be applied outline effect to
    GameObject waterfallButton;

    // Boolean to keep track on whether a player can press the Start button
    bool startingCountDown = false;

    // Boolean to keep track on whether a player can take their turn in a waterfall
    bool startButtonPressed = false;

    // Declare a field to ensure that all players return to their original colors after the end of events
    List<uint> oldColorPlayers = new List<uint>();

    // Boolean to keep track whether event is in countdown or not
    bool eventStarting = false;

    // Sets up script declarations
    private void Start()
    {
        viewManager = FindObjectOfType<ViewManager>();
        lobby = FindObjectOfType<UILobby>();
    }

    [ClientRpc]
    public void startWaterfall(List<EventPlayerInfo> pData, int currentPlayer)
    {
        // Show waterfall event objects to all players
        viewManager.WaterfallSetup();

        // Fill in player data for colouring
        foreach (EventPlayerInfo i in pData)
        {
            playerData.Add(i);
            oldColorPlayers.Add(i.playerId);
        }

        // Check if the current player had started the waterfall event and give button access
        if (currentPlayer == 0)
        {
            waterfallButton = lobby.boardCenterTransform.GetChild(2).gameObject;
        } else
        {
            waterfallButton = lobby.boardCenterTransform.GetChild(currentPlayer).gameObject;
        }

        // Set outline effect
        waterfallButton.GetComponent<Outline>().enabled = true;
    }

    [TargetRpc]
    public void giveStartButton()
    {
        // Give the start button to the current player only
        viewManager.GiveWaterfallStartButton();
    }

    [ClientRpc]
    public void turnEnded(uint playerId)
    {
        // Check if the player ended own turn and reset stuff on client side
        if (startButtonPressed)
        {
            startingCountDown = false;
            startButtonPressed = false;
        }

        // Iterate through the colored objects to make sure everyone goes back to normal
        foreach (uint i in oldColorPlayers)
        {
            // Get the gameobject related to the player
            foreach (uint id in lobby.getPlayerNetIdList())
            {
                if (i == id)
                {
                    waterfallButton = lobby.GetPlayerObjectByNetId(id).gameObject;
                    break;
                }
            }

            // Handle outline (and eventual) color
            if (waterfallButton.GetComponent<Outline>())
            {
                waterfallButton.GetComponent<Outline>().enabled = false;
            }
        }
        // Iterate through the player data and color all the next ones in the waterfall queue
        foreach (EventPlayerInfo i in playerData)
        {
            if (startingCountDown != true)
            {
                // Get the gameobject related to the player
                foreach (uint id in lobby.getPlayerNetIdList())
                {
                    if (i.playerId == id)
                    {
                        waterfallButton = lobby.GetPlayerObjectByNetId(id).gameObject;
                        break;
                    }
                }

                // Handle outline (and eventual) color
                if (waterfallButton.GetComponent<Outline>())
                {
                    waterfallButton.GetComponent<Outline>().enabled = true;

                    oldColorPlayers.Add(i.playerId);
                }
            }
        }
    }

    [TargetRpc]
    public void nextPlayerInTurn()
    {
        // Show the button for the next player as the waterfall advances
        viewManager.GiveWaterfallStartButton();
    }

    // Functions for the waterfall event end
    [ClientRpc]
    public void WaterfallEnded()
    {
        // Get rid of the outline effect on the cardboard button
        waterfallButton.GetComponent<Outline>().enabled = false;

        // Set stuff to default
        startingCountDown = false;
        startButtonPressed = false;
        playerData.Clear();

        // Iterate through the colored objects to make sure everyone goes back to normal
        foreach (uint i in oldColorPlayers)
        {
            // Get the gameobject related to the player
            foreach (uint id in lobby.getPlayerNetIdList())
            {
                if (i == id)
                {
                    waterfallButton = lobby.GetPlayerObjectByNetId(id).gameObject;
                    break;
                }
            }

            // Handle outline (and eventual) color
            if (waterfallButton.GetComponent<Outline>())
            {
                waterfallButton.GetComponent<Outline>().enabled = false;
            }
        }
    }

    //Functions for wiping stuff in case of the slapper card getting triggered in mid-event
    [ClientRpc]
    public void EndWaterfallForSlapper()
    {
        // Get rid of the outline effect on the cardboard button, otherwise put it back to default
        if (isStarting)
        {
            waterfallButton.GetComponent<Outline>().enabled = false;
        }
        
        // Set stuff to default
        startingCountDown = false;
        startButtonPressed = false;
    }

    public void startCountdown()
    {
        // Initialize the start event timer gui for everyone
        startingCountDown = true;

        // Allocate 5 seconds for hitting Stop
        StartCoroutine(InitializeStartCountDown());
    }

    [TargetRpc]
    public void startRound()
    {
        // Start the timer when a player hits start
        viewManager.StartWaterfallTimer();
    }

    IEnumerator InitializeStartCountDown()
    {
        // Iterate through the player data and color all the next ones in the waterfall queue
        foreach (EventPlayerInfo i in playerData)
        {
            if (startingCountDown != true)
            {
                // Get the gameobject related to the player
                foreach (uint id in lobby.getPlayerNetIdList())
                {
                    if (i.playerId == id)
                    {
                        waterfallButton = lobby.GetPlayerObjectByNetId(id).gameObject;
                        break;
                    }
                }

                // Handle outline (and eventual) color
                if (waterfallButton.GetComponent<Outline>())
                {
                    waterfallButton.GetComponent<Outline>().enabled = true;

                    oldColorPlayers.Add(i.playerId);
                }
            }
        }

        // Sets waiting timer for start time (should be 2 seconds)
        yield return new WaitForSeconds(2f);
        eventStarting = true;
        viewManager.ToggleStopButton();
        viewManager.StartWaterfallTimer();
        startingCountDown = false;
        StopCoroutine(InitializeStartCountDown());
    }

    public void CancelCountdown()
    {
        // Check if countdown is running and make changes
        if (startingCountDown || eventStarting)
        {
            // Counter bug abuse by not passing the boolean
            startButtonPressed = true;
        }
        
        // Check so that we don't enable someone's outline for no reason
        if (isStarting)
        {
            // Get rid of the outline effect on the cardboard button
            waterfallButton.GetComponent<Outline>().enabled = false;
        }
        
        StopAllCoroutines();
    }
}
