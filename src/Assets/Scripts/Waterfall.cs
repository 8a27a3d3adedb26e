/*
 * Runs the on-screen side of a waterfall round. startWaterfall builds one row per player, ordered
 * from the current player, and shows a waiting message. The on* handlers respond to buttons and
 * forward requests to EventHandler. startCountdown and CancelCountdown change the local countdown
 * state, and Update ticks that countdown. When it reaches zero, the rows and a running drink timer
 * appear. turnEnded marks rows done, and WaterfallEnded destroys the rows and resets every counter
 * for the next round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Waterfall : MonoBehaviour
{
    /// <summary>
    /// Looked up with FindObjectOfType in the button handlers whenever it is still unset.
    /// </summary>
    private EventHandler eventHandler;
    [SerializeField] private GameObject waterfallWindow;
    [SerializeField] private GameObject playerItemPrefab;
    [SerializeField] private GameObject startButton;
    [SerializeField] private GameObject cancelButton;
    [SerializeField] private GameObject stopButton;
    [SerializeField] private GameObject statusText;
    [SerializeField] private GameObject drinkTimer;
    /// <summary>
    /// Filled during setup, then destroyed and cleared in WaterfallEnded so the next round starts
    /// empty.
    /// </summary>
    private List<GameObject> playerItemList = new List<GameObject>();
    private bool countdownActive;
    private bool drinkingInProgress = false;
    private float timePast;
    /// <summary>
    /// Read by the status text in setupWaterfallWindow and CancelCountdown, so startWaterfall must
    /// run before either of them.
    /// </summary>
    private EventPlayerInfo startingPlayer;

    void onStart()
    {
        eventHandler = FindObjectOfType<EventHandler>();
    }

    public void startWaterfall(List<EventPlayerInfo> playerList, int currentPlayer)
    {
        // Stored before the window setup because setupWaterfallWindow reads this player's name for
        // its status text.
        startingPlayer = playerList[currentPlayer];
        setupWaterfallWindow(playerList, currentPlayer);
    }

    public void giveStartButton()
    {
        startButton.SetActive(true);
        // Only this flag decides who gets the stop button in onCountdownFinished.
        isStartingPlayer = true;
    }

    private void setupWaterfallWindow(List<EventPlayerInfo> playerList, int currentPlayer)
    {
        //show window and create list of players
        int playerItemNumber = 0;
        // Kept in a field because turnEnded compares against it to decide when drinking ends.
        playerCount = playerList.Count;
        // Create list starting from this player
        for (int i = currentPlayer; i < playerCount; i++)
        {
            setupPlayerListItem(playerList[i], playerItemNumber);
            playerItemNumber++;
        }
        // Fill remaining entries by starting back from 0
        for (int i = 0; i < currentPlayer; i++)
        {
            setupPlayerListItem(playerList[i], playerItemNumber);
            playerItemNumber++;
        }

        waterfallWindow.SetActive(true);
        statusText.GetComponent<Text>().fontSize = 40;
        statusText.GetComponent<Text>().text = "Waiting for " + startingPlayer.playerName + "\nto start the waterfall ...";


    }

    private void setupPlayerListItem(EventPlayerInfo player, int playerNumber)
    {
        GameObject playerItem = Instantiate(playerItemPrefab);
        playerItem.transform.SetParent(waterfallWindow.transform);
        // Rows stay hidden until onCountdownFinished activates all of them.
        playerItem.SetActive(false);
        // The "WF" plus id name is how turnEnded finds this row again with transform.Find.
        playerItem.name = "WF" + player.playerId.ToString();
        playerItem.transform.GetChild(0).GetComponent<Text>().text = player.playerName;
        Vector2 position = new Vector2(0,0);
        // Rows are spaced 40 units apart, from y 135 down to -65. Slot 6 or higher falls to
        // default and keeps (0,0).
        switch (playerNumber)
        {
            case 0:
                position = new Vector2(0, 135);
                break;
            case 1:
                position = new Vector2(0, 95);
                break;
            case 2:
                position = new Vector2(0, 55);
                break;
            case 3:
                position = new Vector2(0, 15);
                break;
            case 4:
                position = new Vector2(0, -25);
                break;
            case 5:
                position = new Vector2(0, -65);
                break;
            default:
                break;
        }
        playerItem.transform.localPosition = position;

        playerItemList.Add(playerItem);
    }

    public void onStartWaterfall()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        startButton.SetActive(false);
        cancelButton.SetActive(true);
        eventHandler.StartCountdown();

    }

    public void startCountdown()
    {
        // While this flag is set, Update counts timeLeft down each frame.
        countdownActive = true;
        statusText.GetComponent<Text>().text = "5";
        statusText.GetComponent<Text>().fontSize = 70;
    }

    public void onCountdownFinished()
    {
        cancelButton.SetActive(false);   
        statusText.SetActive(false);
        foreach (GameObject playerItem in playerItemList)
        {
            playerItem.SetActive(true);
        }
        drinkTimer.SetActive(true);
        drinkingInProgress = true;
        // Non-starting players see the timer but get no stop button.
        if (isStartingPlayer)
        {
            stopButton.SetActive(true);
        }

    }

    public void onCountdownCanceled()
    {
        cancelButton.SetActive(false);
        startButton.SetActive(true);
        eventHandler.CancelCountdown();
    }

    public void CancelCountdown()
    {
        countdownActive = false;
        // Restores the full 5 seconds so a restarted countdown runs its whole length.
        timeLeft = 5;
        statusText.GetComponent<Text>().text = "Countdown canceled. \nWaiting for " + startingPlayer.playerName + "\nto start the waterfall ...";
        statusText.GetComponent<Text>().fontSize = 40;
    }

    public void onStopDrinking()
    {
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.StopWaterfallTurn();
        stopButton.SetActive(false);
    }

    public void turnEnded(uint playerId)
    {
        // Finds the row by the name set in setupPlayerListItem. Child 1 is the image that switches
        // to the DONE sprite.
        var player = waterfallWindow.transform.Find("WF" + playerId.ToString());
        player.GetChild(1).GetComponent<Image>().sprite = DONE;

        donePlayerCount++;
        // The timer stops after playerCount - 1 turns. With 4 players, the third call makes 3 > 2.
        if (donePlayerCount > playerCount - 2)
        {
            drinkingInProgress = false;
        }
    }

    public void nextPlayerInTurn()
    {
        stopButton.SetActive(true);
    }
    public void WaterfallEnded()
    {
        waterfallWindow.SetActive(false);
        foreach (GameObject wfItem in playerItemList)
        {
            Destroy(wfItem);
        }
        playerItemList.Clear();
        // Resets the countdown, the elapsed time and the done count so the next startWaterfall
        // starts fresh.
        timeLeft = 5;
        timePast = 0;
        donePlayerCount = 0;
        statusText.SetActive(true);
        drinkTimer.SetActive(false);
        stopButton.SetActive(false);
        startButton.SetActive(false);
        isStartingPlayer = false;

    }

    [SerializeField] private Sprite DONE;
    private int donePlayerCount;
    private int playerCount;
    /// <summary>
    /// Set only by giveStartButton and cleared in WaterfallEnded.
    /// </summary>
    private bool isStartingPlayer = false;

    private float timeLeft = 5;
    void Update()
    {

        if (countdownActive)
        {
            // The countdown flag is cleared before onCountdownFinished, so the finish runs once
            // per countdown.
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
                updateTimer(timeLeft);
            }
            else
            {
                timeLeft = 0;
                countdownActive = false;
                onCountdownFinished();
            }
        }

        if (drinkingInProgress)
        {
            // timePast keeps growing across turns and is reset only in WaterfallEnded.
            timePast += Time.deltaTime;
            updateDrinkingTime(timePast);
        }
    }

    void updateTimer(float currentTime)
    {
        // Shifts the display to count 5 down to 1. For example, 4.3 left shows 5, and 0.2 left
        // shows 1.
        currentTime += 1;
        float seconds = Mathf.FloorToInt(currentTime % 60);
        statusText.GetComponent<Text>().text = seconds.ToString();
    }

    void updateDrinkingTime(float currentTime)
    {
        // For example, 75.4 seconds gives minutes 1 and seconds 15, shown as "01 : 15".
        float minutes = Mathf.FloorToInt(currentTime / 60);
        float seconds = Mathf.FloorToInt(currentTime % 60);
        drinkTimer.GetComponent<Text>().text = string.Format("{0:00} : {1:00}", minutes, seconds);
    }

}
