using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Client-side UI controller. It opens the window for each game event, sends the player's choice to
/// EventHandler, and runs one shared 20-second countdown that makes a choice automatically when it
/// runs out.
/// </summary>
public class ViewManager : MonoBehaviour
{
    /// <summary>
    /// Read by TimeIsUp to decide what a timeout does. ShowWindow sets it to "SelectPlayer" or
    /// "Categories". It is public, so other code can set it too, including to "Voting". Any other
    /// value makes a timeout only reset the timer.
    /// </summary>
    public string gameType = "";
    [SerializeField] public GameObject eventCanvas;
    [SerializeField] public GameObject playerSelectWindow; /* Player selection window containing buttons for each player in addition to the id of who selected
    the button. */
    [SerializeField] GameObject textInputWindow;
    [SerializeField] public GameObject announcementScreen;
    [SerializeField] public GameObject announcementTextWindow;
    [SerializeField] public GameObject announcementPopUp;
    [SerializeField] public GameObject cardDisplay;
    [SerializeField] public GameObject raceVoteWindow;
    [SerializeField] GameObject buttonPrefab;
    [SerializeField] GameObject dealCardsButton;
    [SerializeField] public GameObject DiscardPile;
    UILobby lobby;
    public int drinkAmount;
    string currentEventType; /* Used in TimeIsUp to see which event is running */
    string header; /* The information encoded includes the target's name and the number of drinks */
    float timer = 20f;                      /* the timer countdown from 20 */
    float eventLogListHeight = -30.0f;      /* the height of each entry in the event list on the game results page */
    uint playerToSnitchOn = 999;            /* default value indicating that no player has been chosen to be snitched on yet */
    int ruleNumber = 999;                   /* default value indicating no rule has been chosen to be snitched on */
    string[] suits = new string[] { "H", "C", "S", "D" }; // suits a random bet is picked from

    public List<PlayerData> localPlayerList = new List<PlayerData>(); // Player data of all the players currently in the game. Is sent from the server

    int drinks; // number of drinks given for each event
    string HeaderText; // Header text for the text window
    Announcements announcements;
    KingRuleManager kingRules;
    EventHandler eventHandler;
    Pyramid pyramid;

    [SerializeField] GameObject pyramidControls;
    [SerializeField] GameObject pyramidDrinkCounter;
    [SerializeField] GameObject slapperButton;
    [SerializeField] GameObject textAnswerTimer; // timer for text answer events management
    [SerializeField] GameObject selectPlayerTimer; // timer for select player events management
    [SerializeField] GameObject voteTimer; // vote timer for the voting event
    bool timerActive = false; // tracks whether a timer should be actively counting down
    [SerializeField] GameObject eventResultsScreen;
    [SerializeField] GameObject resultScrollView;
    [SerializeField] GameObject CategoryTextPrefab;
    [SerializeField] GameObject BustButton;
    /// <summary>
    /// Reset to -30 every time results are shown, so the first answer always sits at y = -30.
    /// </summary>
    float categoryListHeight = -30.0f;

    [SerializeField] GameObject eventLogWindow;
    [SerializeField] GameObject EventLogScrollView;
    [SerializeField] GameObject SnitchingWindow;
    [SerializeField] public GameObject PlayerBottomMidName;
    [SerializeField] public GameObject PlayerBottomLeftName; 
    [SerializeField] public GameObject PlayerLeftName; 
    [SerializeField] public GameObject PlayerTopLeftName;
    [SerializeField] public GameObject PlayerTopMidName; 
    [SerializeField] public GameObject PlayerTopRightName;
    [SerializeField] public GameObject PlayerRightName;
    [SerializeField] public GameObject PlayerBottomRightName;

    [SerializeField] GameObject GameOverScreen;
    [SerializeField] GameObject GameOverScrollView;
    [SerializeField] GameObject GameOverPlayerRowPrefab;
    [SerializeField] GameObject TextWindowBustButton; /* The bust button on the text input window (only occurs in instances of bust sub-categories) */
    [SerializeField] GameObject SnitchVoteWindow;

    // Sprites for snitching window
    public Sprite unselectedSprite;
    public Sprite selectedSprite;
    Button selectedPlayerButton;
    Button selectedRuleButton;

    void Start()
    {
        kingRules = FindObjectOfType<KingRuleManager>();
        lobby = FindObjectOfType<UILobby>();
        eventHandler = FindObjectOfType<EventHandler>();
        pyramid = FindObjectOfType<Pyramid>();

    }
    public void ShowDealCardsButton() {
        /* Deal Cards button is only intended for the dealer until the cards are finished dealing 
        to all the players. */
        dealCardsButton.SetActive(true);
    }
    /// <summary>
    /// The amount is stored in drinks for the later GiveDrinks click, and the event type is stored
    /// for TimeIsUp. An unknown event type still updates both fields but shows nothing.
    /// </summary>
    public void ShowWindow(string eventType, int amount, string input)
    {
        drinks = amount;
        currentEventType = eventType;
        // Listeners are cleared before the case adds its own. Otherwise they would pile up across
        // events and one click would submit several times, possibly to the wrong handler.
        textInputWindow.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        TextWindowBustButton.SetActive(false);
        
        switch (eventType)
        {
            case "GiveDrinks": /* When a player gets a certain number of cards, they give out drinks to other players
            Main version of a "select a player" style event window. */
                header = "Give " + amount.ToString() + " drinks to a player";
                gameType = "SelectPlayer";
                updateText(playerSelectWindow, header);
                setupPlayerSelectWindow(eventType);
                timerActive = true;
                break;

            case "ReceiveDrinks": /* When someone receives drinks, we no longer need to tell the player to distribute the drinks
            instead we just tell them how many drinks they need to take. */
                header = "Drink " + amount.ToString() + ".";
                ShowAnnouncement("messagebox", header);
                break;

            case "FailedTask": /* Used when a player fails a task, an example is rock paper scissors. Player will be asked to drink. 
            This is only currently used in split decision. */
                header = input;
                ShowAnnouncement("messagebox", header);
                break;

            // No timer and no gameType change here, so a category choice can wait indefinitely.
            case "Categories": /* First time someone is asked for a category */
                header = "Choose a category.";
                updateText(textInputWindow, header);
                textInputWindow.GetComponentInChildren<Button>().onClick.AddListener(SubmitCategory); ;
                break;

            case "CategoryFirstAnswer": /* For when someone gives their first answer for a given category */
                gameType = "Categories";
                header = "Give first answer for category: " + input;
                updateText(textInputWindow, header);
                textInputWindow.GetComponentInChildren<Button>().onClick.AddListener(SubmitAnswer); ;
                timerActive = true; // turn on the timer
                break;

            case "CategoryAnswer": /* For when a successive player has to give their answer */
                gameType = "Categories";
                header = "Previous answer : " + input;
                updateText(textInputWindow, header);
                TextWindowBustButton.SetActive(true);
                textInputWindow.GetComponentInChildren<Button>().onClick.AddListener(SubmitAnswer); ;
                timerActive = true; // turn on the timer
                // A new answering round can start while the popup from the last round is still up.
                EndAnnouncement(); // If this is a new round, close the announcement
                break;
            
            case "Waterfall": // the Waterfall drinking event needs no window
                break;

            case "Voting": /* Voting event uses the select player window setup, but only for voting (not for giving drinks). */
                // gameType is "SelectPlayer", not "Voting". A timeout therefore goes through
                // ChooseRandomPlayer with currentEventType "Voting" and casts a random vote.
                gameType = "SelectPlayer";
                header = "Vote for a player to drink " + amount.ToString() + ".";
                updateText(playerSelectWindow, header);
                setupPlayerSelectWindow(eventType);
                timerActive = true; // turn on the timer 
                break;

            case "SplitLadies": /* When you have two queens out, you need to split them amonst the most people. This is the first part. */
                header = "Pick the first lady!";
                gameType = "SelectPlayer";
                updateText(playerSelectWindow, header);
                setupPlayerSelectWindow(eventType);
                timerActive = true;
                break;

            case "SplitLadies2": /* When you have two queens out, you need to split them amonst the most people. This is the second part. */
                header = "Pick the second lady!";
                gameType = "SelectPlayer";
                updateText(playerSelectWindow, header);
                setupPlayerSelectWindow(eventType);
                timerActive = true;
                break;

            // Like Categories, this starts no timer.
            case "KingRule": /* King giving a new rule. Uses text input window. */
                header = "Give a new rule";
                updateText(textInputWindow, header);
                textInputWindow.GetComponentInChildren<Button>().onClick.AddListener(SubmitKingRule); ;
                break;
            
            case "Snitch": // A player tries to snitch on another player, the snitch vote window is shown
                // Update keeps the announcement backdrop on while SnitchVoteWindow is active.
                announcementScreen.SetActive(true);
                updateText(SnitchVoteWindow, input);
                Debug.Log("showing window vote");
                break;
        }
        
    }


    public void HideWindow()
    {
        playerSelectWindow.SetActive(false);
        textInputWindow.SetActive(false);
        raceVoteWindow.SetActive(false);
    }

    public void updateText(GameObject window, string header) /* Updates the text of a window with the header given */
    {
        // GetComponentInChildren returns the first Text in hierarchy order. The header must
        // therefore come before any button label in the window.
        window.GetComponentInChildren<Text>().text = header;
        window.SetActive(true);
    }

    // Server events that are called based on which button the player has pressed on their window.
    public void GiveDrinks(uint playerId)
    {
        // ResetTimer after the send stops the countdown, so TimeIsUp cannot send a second, random
        // pick for the same event.
        HideWindow();
        // The lookup in Start can come back null, so every entry point looks the handler up again
        // before use.
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.GiveDrinks(playerId, drinks);
        ResetTimer();
    }

    public void GiveVote(uint playerId)
    {
        HideWindow();
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.GiveVotes(playerId);
        ResetTimer();
    }

    public void ChooseLady(uint playerId)
    {
        HideWindow();
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.ChooseLady(playerId);
        ResetTimer();
    }

    public void SubmitCategory()
    {
        HideWindow();
        Transform inputWindow = textInputWindow.transform.Find("InputField");
        string text = inputWindow.GetComponentInChildren<Text>().text;
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.ChooseCategory(text);
        // Leaves the listener attached. The next ShowWindow call clears it.
        inputWindow.GetComponent<InputHelper>().clearInput();
    }

    public void SubmitAnswer()
    {
        HideWindow();
        Transform inputWindow = textInputWindow.transform.Find("InputField");
        string text = inputWindow.GetComponentInChildren<Text>().text;
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.SubmitAnswer(text);
        inputWindow.GetComponent<InputHelper>().clearInput();
        // Removing the listener stops a late click from sending the same answer again.
        textInputWindow.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        TextWindowBustButton.SetActive(false);
        ResetTimer();
    }

    public void SubmitKingRule()
    {
        HideWindow();
        Transform inputWindow = textInputWindow.transform.Find("InputField");
        string text = inputWindow.GetComponentInChildren<Text>().text;
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        eventHandler.AddRule(text);
        inputWindow.GetComponent<InputHelper>().clearInput();
        textInputWindow.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
    }




    /* Make an announcement to all players, type changes the style to a popup window or text box. */
    public void ShowAnnouncement(string type, string content = "")
    {
        // The backdrop is switched on here and turned off by Update once all the overlays it
        // checks are inactive. Any type other than "popup" or "messagebox" shows only the
        // backdrop, and Update hides it on the next frame.
        announcementScreen.SetActive(true);
        if (type == "popup")
        {
            announcementPopUp.SetActive(true);
            announcementPopUp.GetComponentInChildren<Text>().text = content;
        }
        else if (type == "messagebox")
        {
            announcementTextWindow.SetActive(true);
            announcementTextWindow.GetComponentInChildren<Text>().text = content;
        }
    }

    /// <summary>
    /// CloseAnnouncement closes only the text window, and EndAnnouncement closes only the popup.
    /// Each one leaves the other overlay as it is.
    /// </summary>
    public void CloseAnnouncement()
    {
        announcementTextWindow.SetActive(false);
    }

    public void EndAnnouncement()
    {
        announcementPopUp.SetActive(false);
    }

    /* Server event - could be called by another window too. */
    public void OnPlaceBets(string suit)
    {
        // If a player presses a button too late, then their design choice will be randomized to avoid crashing.
        if (suit == "R")
        {
            // "R" is the only value replaced. Next(4) returns 0 to 3, one index for each of the
            // four suits.
            System.Random rnd = new System.Random();
            int randInt = rnd.Next(4);
            suit = suits[randInt];
        }
        HideWindow();
        FindObjectOfType<EventHandler>().PlaceBets(suit);
        ResetTimer();
    }  


    private void setupPlayerSelectWindow(string eventType) { // Called at the beginning of an event that requires the player select window
        if (playerSelectWindow == null)
        {
            playerSelectWindow = GameObject.Find("SelectPlayerWindow");
        }
        if (lobby == null)
        {
            lobby = FindObjectOfType<UILobby>(); // Find the uilobby class
        }

        localPlayerList = lobby.getPlayerList(); // Retrieve the playerList from uilobby
        Vector2 buttonPosition = new Vector2(0,0);
        // Clear the buttons of an earlier window
        foreach (Transform oldButton in playerSelectWindow.transform)
        {
            // Only clones of buttonPrefab are removed, so the header and timer children stay.
            // Destroy is deferred to the end of the frame, so destroying children inside this loop
            // is allowed.
            if (oldButton.name == buttonPrefab.name + "(Clone)") Destroy(oldButton.gameObject);
        }

        // This for loop creates a button with the player name as header that has the server request added to onclick
        for (int i = 0; i < localPlayerList.Count; i++) { 
            GameObject button = Instantiate(buttonPrefab);
            button.transform.SetParent(playerSelectWindow.transform);
            // The id is copied into a local so each lambda keeps its own player. A lambda
            // capturing i would read the loop variable's final value when clicked.
            uint targetId = localPlayerList[i].playerId;
            if (eventType == "GiveDrinks") {
                button.GetComponent<Button>().onClick.AddListener(() => GiveDrinks(targetId));
            } else if (eventType == "Voting") {
                button.GetComponent<Button>().onClick.AddListener(() => GiveVote(targetId));
            } else if (eventType == "SplitLadies" || eventType == "SplitLadies2") {
                button.GetComponent<Button>().onClick.AddListener(() => ChooseLady(targetId));
            }
            button.transform.GetChild(0).GetComponent<Text>().text = localPlayerList[i].playerName;

            // Six slots in two columns (x = -165 and 135) and three rows (y = 55, -20, -95),
            // filled left then right. Index 6 and above has no slot and stays at the origin.
            Vector2 thisButtonPosition = new Vector2(0f, 0f);
            switch(i){
                case 0: 
                thisButtonPosition = new Vector2(-165, 55);
                break;
                case 1:
                thisButtonPosition = new Vector2(135, 55);
                break;
                case 2:
                thisButtonPosition = new Vector2(-165, -20);
                break;
                case 3:
                thisButtonPosition = new Vector2(135, -20);
                break;
                case 4:
                thisButtonPosition = new Vector2(-165, -95);
                break;
                case 5:
                thisButtonPosition = new Vector2(135, -95);
                break;
            }
            button.transform.localPosition = thisButtonPosition;
        }

        // With an odd count (1, 3, 5) the random button fills the empty right-hand cell of the
        // last row. For example, with 3 players it goes to (135, -20). Any other count puts it
        // below the grid at (0, -165).
        Vector2 randomButtonPosition = new Vector2(0f, 0f);
        /* Set the position for the random button based on the number of players */
        if (localPlayerList.Count == 1) {
            randomButtonPosition = new Vector2(135, 55);
        } else if (localPlayerList.Count == 3) {
            randomButtonPosition = new Vector2(135, -20);
        } else if (localPlayerList.Count == 5) {
            randomButtonPosition = new Vector2(135, -95);
        } else {
            randomButtonPosition = new Vector2(0,-165);
        }

        /* Create random button and call the right function when clicked. */
        GameObject randomButton = Instantiate(buttonPrefab);
        randomButton.transform.SetParent(playerSelectWindow.transform);
        randomButton.transform.localPosition = randomButtonPosition;
        // The lambda reads the localPlayerList field when clicked, not when it was created. If the
        // list is replaced before the click, the newer list is used.
        randomButton.GetComponent<Button>().onClick.AddListener(() => ChooseRandomPlayer(localPlayerList, eventType));
        randomButton.transform.GetChild(0).GetComponent<Text>().text = "Random";
    }

    void ChooseRandomPlayer(List<PlayerData> playerList, string eventType) {
        /* Pick a random player - if timer runs out or player clicks random button */
        System.Random rnd = new System.Random();
        // Needs at least one player. Next(0) returns 0, and indexing an empty list then throws.
        // Event types other than the three below send nothing.
        int randInt = rnd.Next(playerList.Count);
        if (eventType == "GiveDrinks") {
            GiveDrinks(playerList[randInt].playerId);
        } else if (eventType == "Voting") {
            GiveVote(playerList[randInt].playerId);
        } else if (eventType == "SplitLadies" || eventType == "SplitLadies2") {
            ChooseLady(playerList[randInt].playerId);
        }
    }
    public void ShowPyramidControls()
    {
        pyramidControls.SetActive(true);
    }

    public void ChoosePyramidOptionRed()
    {
        if (pyramid == null)
        {
            pyramid = FindObjectOfType<Pyramid>();
        }
        pyramid.MakeChoice(true);
        pyramidControls.SetActive(false);
    }

    public void ChoosePyramidOptionBlack()
    {
        if (pyramid == null)
        {
            pyramid = FindObjectOfType<Pyramid>();
        }
        pyramid.MakeChoice(false);
        pyramidControls.SetActive(false);
    }

    public void showDrinkCounter()
    {
        pyramidDrinkCounter.SetActive(true);
    }

    public void hideDrinkCounter()
    {
        pyramidDrinkCounter.SetActive(false);
        // Resetting the text means the counter starts at 0 the next time it is shown.
        pyramidDrinkCounter.GetComponent<Text>().text = "Drinks: 0";
    }

    public void UpdatePyramidDrinkCounter(int drinks)
    {
        pyramidDrinkCounter.GetComponent<Text>().text = "Drinks: " + drinks.ToString();
    }

    public void ShowBustButton()
    {
        BustButton.SetActive(true);
    }

    public void HideBustButton()
    {
        BustButton.SetActive(false);
    }

    public void BustAPlayer()
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.BustPlayer();
    }

    public void ShowEventResults(List<string> answerList, string lastAnswer, string lastPlayerName)
    {
        // Stops the categories countdown so TimeIsUp cannot fire while the results are on screen.
        ResetTimer(); // resets the timer to 20 and sets timerActive to false.
        textInputWindow.SetActive(false);
        eventResultsScreen.SetActive(true);
        BustButton.SetActive(false);
        announcementPopUp.SetActive(false);
        eventResultsScreen.transform.GetChild(0).gameObject.GetComponent<Text>().text = lastPlayerName + " was busted for the answer: " + lastAnswer;
        // Clear the answers of an earlier bust
        foreach (Transform oldAnswer in resultScrollView.transform)
        {
            Destroy(oldAnswer.gameObject);
            resultScrollView.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, 35f);
        }
        categoryListHeight = -30.0f;
        if (answerList.Count > 0)
        {
            foreach (string answer in answerList)
            {
                // Rows step down 35 each: -30, -65, -100, and so on. The content height grows with
                // them so the scroll view can reach every row.
                Vector3 pos = new Vector3(216.5f, categoryListHeight, 0);
                var text = Instantiate(CategoryTextPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                text.transform.SetParent(resultScrollView.transform);
                text.GetComponent<Text> ().text = answer;
                text.transform.localPosition = pos;

                float heightChange = 35f;
                categoryListHeight -= heightChange;
                RectTransform rt = resultScrollView.GetComponent<RectTransform>();
                Vector2 size = rt.sizeDelta;
                size.y += heightChange;
                rt.sizeDelta = size;

            }
        }
    }

    /// <summary>
    /// The log is never cleared here, so eventLogListHeight and the content height keep growing
    /// with every entry for the life of this object.
    /// </summary>
    public void UpdateEventLog(string eventLogEntry)
    {
        Vector3 pos = new Vector3(216.5f, eventLogListHeight, 0);
        var text = Instantiate(CategoryTextPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        text.transform.SetParent(EventLogScrollView.transform);
        text.GetComponent<Text> ().text = eventLogEntry;
        text.transform.localPosition = pos;

        float heightChange = 35f;
        eventLogListHeight -= heightChange;
        RectTransform rt = EventLogScrollView.GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        size.y += heightChange;
        rt.sizeDelta = size;
    }

    public void OpenEventLogWindow()
    {
        eventLogWindow.SetActive(true);
    }

        public void CloseEventLogWindow()
    {
        eventLogWindow.SetActive(false);
    }

    public void BustAgree()
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.BustAgreement(true);
        eventResultsScreen.SetActive(false);
    }

    


    public void BustDisagree()
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.BustAgreement(false);
        eventResultsScreen.SetActive(false);
    }

    public void ShowGameOverScreen(List<PlayerStats> playerStats)
    {
        GameOverScreen.SetActive(true);

        // Rows copy the x of the scroll view's first child, so that child must exist before this
        // runs. Rows start at y = -70 and step down 35.
        Vector3 pos = GameOverScrollView.transform.GetChild(0).localPosition;
        float heightSemaphore = -70;

        foreach (PlayerStats stats in playerStats)
        {
            var PlayerRow = Instantiate(GameOverPlayerRowPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            PlayerRow.transform.SetParent(GameOverScrollView.transform);
            PlayerRow.transform.localPosition = new Vector3(pos.x, heightSemaphore, 0);
            heightSemaphore -= 35;
            
            // Children 0 to 13 of the row prefab must be in this column order.
            PlayerRow.transform.GetChild(0).GetComponent<Text> ().text = stats.playerName + stats.title;
            PlayerRow.transform.GetChild(1).GetComponent<Text> ().text = stats.totalDrinks.ToString();
            PlayerRow.transform.GetChild(2).GetComponent<Text> ().text = stats.drinksGiven.ToString();
            PlayerRow.transform.GetChild(3).GetComponent<Text> ().text = stats.drinksReceived.ToString();
            PlayerRow.transform.GetChild(4).GetComponent<Text> ().text = stats.roundsAsLady.ToString();
            PlayerRow.transform.GetChild(5).GetComponent<Text> ().text = stats.drinksAsLady.ToString();
            PlayerRow.transform.GetChild(6).GetComponent<Text> ().text = stats.rulesBroken.ToString();
            PlayerRow.transform.GetChild(7).GetComponent<Text> ().text = stats.timesSnitched.ToString();
            // Converts the stored ids into player names. 999999 means "none" and shows "-". An id
            // that matches no player leaves the prefab's own text in that column.
            foreach(PlayerStats player in playerStats)
            {
                // if not applicable, show -  
                if (stats.nemesis == 999999)
                {
                    PlayerRow.transform.GetChild(8).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.nemesis)
                {
                    PlayerRow.transform.GetChild(8).GetComponent<Text> ().text = player.playerName;
                }

                if (stats.target == 999999)
                {
                    PlayerRow.transform.GetChild(9).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.target)
                {
                    PlayerRow.transform.GetChild(9).GetComponent<Text> ().text = player.playerName;
                }

                if (stats.mostVotesFrom == 999999)
                {
                    PlayerRow.transform.GetChild(10).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.mostVotesFrom)
                {
                    PlayerRow.transform.GetChild(10).GetComponent<Text> ().text = player.playerName;
                }

                if (stats.mostDrinksFrom == 999999)
                {
                    PlayerRow.transform.GetChild(11).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.mostDrinksFrom)
                {
                    PlayerRow.transform.GetChild(11).GetComponent<Text> ().text = player.playerName;
                }

                if (stats.mostVotesTo == 999999)
                {
                    PlayerRow.transform.GetChild(12).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.mostVotesTo)
                {
                    PlayerRow.transform.GetChild(12).GetComponent<Text> ().text = player.playerName;
                }

                if (stats.mostDrinksTo == 999999)
                {
                    PlayerRow.transform.GetChild(13).GetComponent<Text> ().text = "-";
                }
                else if (player.playerId == stats.mostDrinksTo)
                {
                    PlayerRow.transform.GetChild(13).GetComponent<Text> ().text = player.playerName;
                }
            }
            
        }
    }

    /// <summary>
    /// Player buttons beyond the player count are hidden. Rule buttons are numbered from 1 in child
    /// order, matching the 1-based check against ruleCount.
    /// </summary>
    public void SetupSnitchingWindow(List<PlayerData> playerList)
    {
        Transform parent = SnitchingWindow.transform.Find("PlayerButtons");
        for (int i = 0; i < parent.childCount; i++) {
             if (i < playerList.Count) {
                GameObject button = parent.GetChild(i).gameObject;
                button.GetComponentInChildren<Text>().text = playerList[i].playerName;

                // The id must be stored locally or will be 0.
                uint playerId = playerList[i].playerId;
                button.GetComponent<Button>().onClick.AddListener(() => SnitchSelectPlayer(playerId, button.GetComponent<Button>()));
            } else {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }

        parent = SnitchingWindow.transform.Find("RuleButtons");
        for (int i = 0; i < parent.childCount; i++) {
                // Copied into a local for the same reason as playerId above: each lambda needs its
                // own value.
                int ruleNum = i + 1;
                GameObject button = parent.GetChild(i).gameObject;
                button.GetComponent<Button>().onClick.AddListener(() => SnitchSetRuleNumber(ruleNum, button.GetComponent<Button>()));
        }
    }

    public void SnitchSelectPlayer(uint playerId, Button button)
    {
        // Make the previously selected button reset.
        if(selectedPlayerButton != null)
        {
            ResetSnitchPlayerButton();
        }

        selectedPlayerButton = button;

        // Adjust position of text so it will appear "pressed down"
        Transform childText = selectedPlayerButton.gameObject.transform.GetChild(0);
        // Pressed text sits at y = -10, and the reset methods move it back to 10. Both values
        // assume the prefab's text rests at 10.
        childText.localPosition = new Vector3(childText.localPosition.x, -10f, childText.localPosition.z);

        // Change button to pressed down image
        selectedPlayerButton.image.sprite = selectedSprite;

        playerToSnitchOn = playerId;
    }

    public void SnitchSetRuleNumber(int number, Button button)
    {
        // Make the previously selected button reset.
        if(selectedRuleButton != null)
        {
            ResetSnitchRuleButton();
        }

        selectedRuleButton = button;

        // Adjust position of text so it will appear "pressed down"
        Transform childText = selectedRuleButton.gameObject.transform.GetChild(0);
        childText.localPosition = new Vector3(childText.localPosition.x, -10f, childText.localPosition.z);

        // Change button to pressed down image
        selectedRuleButton.image.sprite = selectedSprite;

        ruleNumber = number;
    }

    // Grab the RulesBrokenInput data from the input field
    public void SubmitSnitching()
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        GameObject inputFieldObject = SnitchingWindow.transform.Find("RulesBrokenInput").gameObject;
        string text = inputFieldObject.GetComponent<InputField>().text;

        // All three must hold before anything is sent: an integer count, a chosen player and a
        // chosen rule. Otherwise both selections stay as they are.
        if (Int32.TryParse(text, out int number) && playerToSnitchOn != 999 && ruleNumber != 999)
        {
            // Check if rule number valid
            int numRules = FindObjectOfType<KingRuleManager>().ruleCount;
            Debug.Log(numRules);
            Debug.Log(ruleNumber);

            // Rule numbers from 1 to ruleCount are accepted. A higher number returns without
            // sending and keeps the selections.
            if(ruleNumber > numRules)
            {
                return;
            }

            eventHandler.Snitch(playerToSnitchOn, ruleNumber, number);
            // Both buttons are non-null here, because the two ids only leave 999 through the
            // select methods, which also set the buttons. The reset must come before the buttons
            // are nulled, since it reads them.
            ResetSnitchRuleButton();
            ResetSnitchPlayerButton();
            selectedRuleButton = null;
            selectedPlayerButton = null;
            ruleNumber = 999;
            playerToSnitchOn = 999;
            SnitchingWindow.transform.Find("RulesBrokenInput").gameObject.GetComponent<InputField>().text = "";
            FindObjectOfType<SnitchingButton>().CloseSnitchWindow();
        }
        else
        {
            Debug.Log("Not an integer. Received: "+ text);
        }
    }

    private void ResetSnitchRuleButton()
    {
        // Change button back to unpressed state
        selectedRuleButton.image.sprite = unselectedSprite;

        // Adjust text back to unpressed state
        Transform childText = selectedRuleButton.gameObject.transform.GetChild(0);
        childText.localPosition = new Vector3(childText.localPosition.x, 10f, childText.localPosition.z);
    }


    private void ResetSnitchPlayerButton()
    {
        // Change button back to unpressed state
        selectedPlayerButton.image.sprite = unselectedSprite;

        // Adjust text back to unpressed state
        Transform childText = selectedPlayerButton.gameObject.transform.GetChild(0);
        childText.localPosition = new Vector3(childText.localPosition.x, 10f, childText.localPosition.z);
    }

    public void SubmitSnitchVote(bool agreement)
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        eventHandler.SnitchVote(agreement);
        SnitchVoteWindow.SetActive(false);
    }


    // This section of code encompasses the timer functions.
    public void StartTimer()
    {
        timerActive = true;
    }

    public void ResetTimer()
    {
        timerActive = false;
        // Matches the field's starting value, so every countdown runs a full 20 seconds.
        timer = 20;
        textAnswerTimer.GetComponent<Text>().text = timer.ToString();
        voteTimer.GetComponent<Text>().text = timer.ToString();
        selectPlayerTimer.GetComponent<Text>().text = timer.ToString();
    }

    void UpdateTimer(float currentTime)
    {
        // The timer never exceeds 20, so % 60 has no effect here. Flooring shows whole seconds,
        // for example 12.7 shows "12".
        currentTime = Mathf.FloorToInt(currentTime % 60);
        textAnswerTimer.GetComponent<Text>().text = currentTime.ToString();
        voteTimer.GetComponent<Text>().text = currentTime.ToString();
        selectPlayerTimer.GetComponent<Text>().text = currentTime.ToString();
    }

    void TimeIsUp()
    {
        if (eventHandler == null)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }
        // currentEventType decides which request the random pick sends: a drink, a vote or a lady.
        if (gameType == "SelectPlayer")
        {
            ChooseRandomPlayer(localPlayerList, currentEventType);
            playerSelectWindow.SetActive(false);
        }
        else if (gameType == "Voting")
        {
            OnPlaceBets("R"); // R will cause a random suit to be picked when OnPlaceBets is called
        }
        else if (gameType == "Categories")
        {
            // For categories the server decides what the timeout means. The client only closes its
            // window.
            eventHandler.CategoryTimeUp();
            textInputWindow.SetActive(false);
        }
        ResetTimer();
    }

    void Update()
    {
        // Always make sure announcement screen is deactivated unless the announcement windows are active:
        if (!announcementPopUp.activeSelf && !announcementTextWindow.activeSelf && !slapperButton.activeSelf && !SnitchVoteWindow.activeSelf)
        {
            announcementScreen.SetActive(false);
        }

        // timer countdown
        if (timerActive)
        {
            // The frame that takes the timer to zero or below only updates the display. TimeIsUp
            // runs on the next frame, and its ResetTimer makes sure it runs once per countdown.
            if (timer > 0)
            {
                timer = timer - Time.deltaTime;
                UpdateTimer(timer);
            }
            else
            {
                TimeIsUp();
            }
        }

    }

}
