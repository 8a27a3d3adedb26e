// The scenes and prefabs that Unity's editor would hold, built in code (see shared/SCENES.md)
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;

/// <summary>
/// Builds the scenes and prefabs in code. Register makes the sprites and prefabs and records one
/// builder per scene name. Each builder runs inside Build, which afterwards gives every script it
/// created the serializer's defaults. The prefab and sprite fields are shared by all builders, so
/// Register has to run before any of these scenes loads.
/// </summary>
public static class Scenes
{
    // Blank art: sprites named after what they show
    static Sprite[] cardFaces;
    /// <summary>
    /// These sprites are made with fixed names. Card hands cardBack to every card renderer, and
    /// MainScene hands selected and unselected to the ViewManager and the snitching buttons.
    /// </summary>
    static Sprite cardBack, done, selected, unselected;

    // Prefabs
    static GameObject player, theLady, horseRace, card, raceCard, pyramidCard;
    /// <summary>
    /// These are filled once by MakePrefabs and then reused by every later scene build. A scene
    /// therefore references the same prefab objects each time it is rebuilt.
    /// </summary>
    static GameObject playerButton, categoryText, gameOverPlayerRow, waterfallPlayerItem;

    // The one NetworkManager of this run, kept across scenes
    static NetworkManager networkManager;

    // Makes the prefabs and registers the scene builders; once after each Engine.Reset()
    public static void Register()
    {
        // Makes one sprite per name from TheLadyScript.GenerateDeck. The same array goes to
        // HorseRace and to SceneMgr. Ace later looks up faces such as "HA" in it by name, so those
        // names must be among the deck's.
        cardFaces = TheLadyScript.GenerateDeck().Select(n => new Sprite(n)).ToArray();
        cardBack = new Sprite("CardBack");
        done = new Sprite("DONE");
        selected = new Sprite("selected");
        unselected = new Sprite("unselected");
        // Forgets any NetworkManager from an earlier Register. MainMenu then reuses
        // NetworkManager.singleton if it is set, or builds a new manager.
        networkManager = null;
        // Order matters here. The sprites must exist first, because Card copies cardBack and
        // HorseRace copies cardFaces. The prefabs must exist before any builder runs, because the
        // builders read these fields.
        MakePrefabs();
        // The lambda only records the builder. Nothing is built until the scene is loaded, and
        // each load builds the scene afresh through Build.
        SceneManager.RegisterScene("MainMenu", () => Build(MainMenu));
        SceneManager.RegisterScene("Lobby", () => Build(Lobby));
        SceneManager.RegisterScene("MainScene", () => Build(MainScene));
    }

    // ---- prefabs

    static void MakePrefabs()
    {
        // Player: child 0 the lady's place, child 1 the slapper card's place
        player = new GameObject("Player") { tag = "Player" };
        // The Player prefab becomes the NetworkManager's playerPrefab in MainMenu, so each added
        // player is an instance of this object.
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<PlayerManager>();
        // The order of these two calls sets the child indices. LadyPlace becomes child 0 and
        // SlapperCardPlace child 1, at local positions (0, 1.5) and (1.8, 1.5).
        Obj("LadyPlace", player.transform, 0f, 1.5f);
        Obj("SlapperCardPlace", player.transform, 1.8f, 1.5f);
        // Prefab fills serialized defaults through the whole hierarchy, children included, before
        // the object becomes an asset.
        Prefab(player);

        // Cards
        card = Card<updateSprite>("Card");
        // The table card is the only card that also gets DragNDrop and Maneeri, which handle its
        // mouse clicks and drags.
        card.AddComponent<DragNDrop>();
        card.AddComponent<Maneeri>();
        Prefab(card);

        // The race card's renderer is HorseCardRenderer, not updateSprite. Card sets three fields
        // on it by name, so HorseCardRenderer must declare cardBack, spriteRenderer and
        // selectable, or Set throws MissingFieldException.
        raceCard = Card<HorseCardRenderer>("RaceCard");
        raceCard.AddComponent<UserInput>();
        Prefab(raceCard);

        pyramidCard = Card<updateSprite>("PyramidCard");
        pyramidCard.AddComponent<PyramidCardLogic>();
        // The Halo starts disabled on the prefab, so every pyramid card spawns without it.
        pyramidCard.AddComponent<Halo>().enabled = false;
        Prefab(pyramidCard);

        // The spawned game objects
        theLady = new GameObject("TheLady");
        theLady.AddComponent<NetworkIdentity>();
        // The card prefabs must already exist here, because TheLady keeps references to the table
        // card and the pyramid card prefabs.
        theLady.AddComponent<TheLadyScript>().cardPrefab = card;
        theLady.AddComponent<Pyramid>().cardPrefab = pyramidCard;
        theLady.AddComponent<Categories>();
        theLady.AddComponent<EventHandler>();
        Prefab(theLady);

        horseRace = new GameObject("HorseRace");
        horseRace.AddComponent<NetworkIdentity>();
        // The race gets its own card prefab and the shared face sprites.
        var race = horseRace.AddComponent<HorseRace>();
        race.cardPrefab = raceCard;
        race.cardFaces = cardFaces;
        Prefab(horseRace);

        // UI pieces
        playerButton = new GameObject("PlayerButton");
        playerButton.AddComponent<Button>();
        playerButton.AddComponent<Image>();
        // The label child is named "Text", just as Btn names the label of any other button.
        Txt("Text", playerButton.transform, "");
        Prefab(playerButton);

        categoryText = new GameObject("CategoryText");
        categoryText.AddComponent<Text>();
        Prefab(categoryText);

        gameOverPlayerRow = new GameObject("GameOverPlayerRow");
        // Makes 14 text columns, Column1 to Column14. This matches the 14 header columns that
        // MainScene writes on the game-over screen.
        for (int i = 0; i < 14; i++) Txt("Column" + (i + 1), gameOverPlayerRow.transform, "");
        Prefab(gameOverPlayerRow);

        waterfallPlayerItem = new GameObject("WaterfallPlayerItem");
        Txt("PlayerName", waterfallPlayerItem.transform, "");
        // Status is a child carrying an Image. It sits next to the PlayerName text.
        Obj("Status", waterfallPlayerItem.transform).AddComponent<Image>();
        Prefab(waterfallPlayerItem);
    }

    // A card tagged with its name: the renderer script T shows its back or its face
    static GameObject Card<T>(string name) where T : MonoBehaviour, new()
    {
        // The tag equals the object's name, so table, race and pyramid cards can be told apart by
        // tag.
        var go = new GameObject(name) { tag = name };
        go.AddComponent<NetworkIdentity>();
        var selectable = go.AddComponent<Selectable>();
        var spriteRenderer = go.AddComponent<SpriteRenderer>();
        // The collider is 1.6 wide and 2.4 high, centred on the card.
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 2.4f);
        var renderer = go.AddComponent<T>();
        // Set searches the renderer's type and its base types for each named field. It throws if
        // none declares that name.
        Set(renderer, "cardBack", cardBack);
        Set(renderer, "spriteRenderer", spriteRenderer);
        Set(renderer, "selectable", selectable);
        return go;
    }

    // ---- MainMenu (the offline scene)

    static void MainMenu()
    {
        // Made once, then kept across scenes; a later load finds it
        NetworkManager nm = NetworkManager.singleton != null ? NetworkManager.singleton : networkManager;
        // There is at most one manager per run. The first MainMenu build creates it, and later
        // builds reuse the singleton or the stored field. Its onlineScene and offlineScene name
        // the two other builders, Lobby and MainMenu.
        if (nm == null)
        {
            var nmObject = new GameObject("NetworkManager");
            nm = nmObject.AddComponent<NetworkManager>();
            nm.playerPrefab = player;
            nm.onlineScene = "Lobby";
            nm.offlineScene = "MainMenu";
            // The manager object is kept when scenes load, so the same manager survives the switch
            // to Lobby and back.
            Object.DontDestroyOnLoad(nmObject);
            networkManager = nm;
        }

        var startMenu = new GameObject("StartMenu");
        var menu = startMenu.AddComponent<UIStartMenu>();
        var t = startMenu.transform;
        var nameInput = Field("NameInput", t);
        var ipInput = Field("IPInput", t);
        // A persistent listener, like one set in the editor, passes the edited IP text to
        // menu.SetIP when editing ends.
        ipInput.onEndEdit.AddPersistentListener(menu.SetIP);
        var host = Btn("HostButton", t, "Host", menu.Host);
        var join = Btn("JoinButton", t, "Join", menu.Join);
        var nameAlert = Txt("NameAlert", t, "Please enter a name").gameObject;
        Btn("CloseButton", nameAlert.transform, "Close", menu.CloseNameAlert);
        // The alert is hidden after its Close button is added as its child, so the button is
        // hidden along with it.
        nameAlert.SetActive(false);

        // These names must match UIStartMenu's fields exactly; Set throws MissingFieldException
        // otherwise.
        Set(menu, "nameInput", nameInput);
        Set(menu, "joinMatchInput", ipInput);
        Set(menu, "joinButton", join);
        Set(menu, "hostButton", host);
        Set(menu, "nameAlert", nameAlert);
        menu.networkManager = nm;
    }

    // ---- Lobby (the online scene)

    static void Lobby()
    {
        // The Lobby object carries a NetworkIdentity, so it is a networked scene object and not a
        // prefab.
        var lobbyObject = new GameObject("Lobby");
        lobbyObject.AddComponent<NetworkIdentity>();
        var lobby = lobbyObject.AddComponent<UILobby>();

        // Child 0: the lobby panel
        var panel = Obj("LobbyPanel", lobbyObject.transform);
        // There are exactly six player cards, PlayerCard1 to PlayerCard6. Each is a grey Image
        // showing "Waiting.." until it is used.
        var cards = new LobbyPlayerCard[6];
        for (int i = 0; i < 6; i++)
        {
            var cardObject = Obj("PlayerCard" + (i + 1), panel.transform);
            cardObject.AddComponent<Image>().color = Color.gray;
            cards[i] = cardObject.AddComponent<LobbyPlayerCard>();
            var nameText = Txt("PlayerName", cardObject.transform, "Waiting..");
            Set(cards[i], "playerBackground", cardObject);
            Set(cards[i], "playerNameText", nameText.gameObject);
        }
        var ready = Btn("ReadyButton", panel.transform, "Ready", lobby.ToggleReady);
        var start = Btn("StartGameButton", panel.transform, "Start game", lobby.StartGame);
        var ladyCount = Field("LadyCountField", panel.transform);
        // The lady count starts as the text "2", not as a number.
        ladyCount.text = "2";
        Btn("LeaveButton", panel.transform, "Leave", lobby.Disconnect);

        // Child 1: shown once the game runs
        var quit = Btn("QuitGameButton", lobbyObject.transform, "Quit game", lobby.Disconnect);
        // The quit button is created after the panel, so it becomes the Lobby object's child 1. It
        // starts hidden.
        quit.gameObject.SetActive(false);

        Set(lobby, "readyButton", ready);
        Set(lobby, "startGameButton", start);
        Set(lobby, "quitGameButton", quit);
        Set(lobby, "LadyCountField", ladyCount);
        // The whole array of six cards is stored in one field.
        Set(lobby, "lobbyPlayerCards", cards);
    }

    // ---- MainScene (the game)

    static void MainScene()
    {
        // Cameras: the table, the race and the pyramid
        Obj("Main Camera", null, -27f, 19f, -10f).AddComponent<Camera>();
        // The three cameras sit far apart on x, at -27, -85 and -100, with z -10. The table, the
        // race track and the pyramid each get their own camera view.
        Obj("Race Camera", null, -85f, 17f, -10f).AddComponent<Camera>();
        Obj("PyramidCamera", null, -100f, 45f, -10f).AddComponent<Camera>();

        // The loading text is a root object, so it has no parent window to hide it.
        var loading = Txt("LoadingScreen", null, "Loading...").gameObject;
        loading.AddComponent<LoadingScreen>();

        // Networked scene objects
        var spawnerObject = new GameObject("Spawner");
        // Spawner gets the TheLady and HorseRace prefabs by field name.
        spawnerObject.AddComponent<NetworkIdentity>();
        var spawner = spawnerObject.AddComponent<Spawner>();
        Set(spawner, "theLadyPrefab", theLady);
        Set(spawner, "horseRacePrefab", horseRace);
        var announcements = new GameObject("Announcements");
        announcements.AddComponent<NetworkIdentity>();
        announcements.AddComponent<Announcements>();

        // Managers
        var sceneMgr = new GameObject("SceneMgr").AddComponent<SceneMgr>();
        // SceneMgr shares the same face array as HorseRace.
        sceneMgr.cardFaces = cardFaces;
        new GameObject("Statistics").AddComponent<Statistics>();
        var kingRules = new GameObject("KingRuleManager").AddComponent<KingRuleManager>();

        // Table and race track
        var discardPile = Obj("DiscardPile", null, -27.05f, 19.54f);
        Obj("RaceDiscardPile", null, -84.9f, 10.4f);
        // The four aces all stand at x -92.9, with y falling by 1.5 per suit: 19.9, 18.4, 16.9,
        // 15.4.
        Ace("AceOfHearts", 19.9f, "HA");
        Ace("AceOfSpades", 18.4f, "SA");
        Ace("AceOfDiamonds", 16.9f, "DA");
        Ace("AceOfClubs", 15.4f, "CA");

        // The table's buttons and the player names
        var basicUI = new GameObject("BasicUI");
        var uiButtons = basicUI.AddComponent<UIButtons>();
        var snitching = basicUI.AddComponent<SnitchingButton>();
        var eventCanvas = new GameObject("EventCanvas");
        var vm = eventCanvas.AddComponent<ViewManager>();
        var b = basicUI.transform;
        // These buttons call methods on the SceneMgr, UIButtons, SnitchingButton and ViewManager
        // made just above. The deal and bust buttons are hidden further down.
        var dealCards = Btn("DealCardsButton", b, "Deal cards", sceneMgr.onDealCardsButtonClicked).gameObject;
        Btn("EventLogButton", b, "Event log", vm.OpenEventLogWindow);
        Btn("KingRulesButton", b, "King rules", uiButtons.OpenKingRules);
        Btn("BasicRulesButton", b, "Basic rules", uiButtons.OpenBasicRules);
        Btn("SnitchButton", b, "Snitch", snitching.OpenSnitchWindow);
        Btn("ResetButton", b, "Reset", uiButtons.ResetScene);
        Btn("GiveDrinksButton", b, "Give drinks", uiButtons.GiveDrinks);
        Btn("SubmitTextButton", b, "Submit text", uiButtons.SubmitText);
        var bust = Btn("BustButton", b, "Bust", vm.BustAPlayer).gameObject;
        // Eight name slots for the table's seats. Each is stored in the ViewManager field of the
        // same name, so ViewManager must declare all eight.
        string[] names = { "PlayerBottomMidName", "PlayerBottomLeftName", "PlayerLeftName", "PlayerTopLeftName",
            "PlayerTopMidName", "PlayerTopRightName", "PlayerRightName", "PlayerBottomRightName" };
        foreach (string n in names)
        {
            var nameText = Txt(n, b, "").gameObject;
            nameText.SetActive(false);
            Set(vm, n, nameText);
        }
        // Deal cards and Bust start hidden. The ViewManager and SceneMgr receive these same
        // objects further down.
        dealCards.SetActive(false);
        bust.SetActive(false);

        // The event windows
        var e = eventCanvas.transform;
        var selectPlayer = Obj("SelectPlayerWindow", e);
        Txt("HeaderText", selectPlayer.transform, "");
        // Every timer text starts as "20". The drink counter starts as "Drinks: 0".
        var selectPlayerTimer = Txt("SelectPlayerTimer", selectPlayer.transform, "20").gameObject;

        var textInput = Obj("TextInputWindow", e);
        Txt("HeaderText", textInput.transform, "");
        var input = Field("InputField", textInput.transform);
        // InputHelper is given its field directly.
        input.gameObject.AddComponent<InputHelper>().field = input;
        Btn("SubmitButton", textInput.transform, "Submit");
        var textAnswerTimer = Txt("TextAnswerTimer", textInput.transform, "20").gameObject;
        var textWindowBust = Btn("TextWindowBustButton", textInput.transform, "Bust", vm.BustAPlayer).gameObject;
        textWindowBust.SetActive(false);

        var announcementScreen = Obj("AnnouncementScreen", e);
        var a = announcementScreen.transform;
        var popUp = Txt("AnnouncementPopUp", a, "").gameObject;
        var textWindow = Txt("AnnouncementTextWindow", a, "").gameObject;
        Btn("CloseButton", textWindow.transform, "Close", uiButtons.CloseWindow);
        var cardDisplay = Obj("CardDisplay", a);
        cardDisplay.AddComponent<Image>();
        var snitchVote = Txt("SnitchVoteWindow", a, "").gameObject;
        // The lambdas capture vm, so Yes and No call the same method with true or false.
        Btn("YesButton", snitchVote.transform, "Yes", () => vm.SubmitSnitchVote(true));
        Btn("NoButton", snitchVote.transform, "No", () => vm.SubmitSnitchVote(false));

        var raceVote = Txt("RaceVoteWindow", e, "Bet on a suit").gameObject;
        var voteTimer = Txt("VoteTimer", raceVote.transform, "20").gameObject;
        // Each suit button passes a one-letter suit code: H, C, S or D.
        Btn("HeartsButton", raceVote.transform, "Hearts", () => vm.OnPlaceBets("H"));
        Btn("ClubsButton", raceVote.transform, "Clubs", () => vm.OnPlaceBets("C"));
        Btn("SpadesButton", raceVote.transform, "Spades", () => vm.OnPlaceBets("S"));
        Btn("DiamondsButton", raceVote.transform, "Diamonds", () => vm.OnPlaceBets("D"));

        var pyramidControls = Obj("PyramidControls", e);
        Btn("RedButton", pyramidControls.transform, "Red", vm.ChoosePyramidOptionRed);
        Btn("BlackButton", pyramidControls.transform, "Black", vm.ChoosePyramidOptionBlack);
        var drinkCounter = Txt("PyramidDrinkCounter", e, "Drinks: 0").gameObject;

        var results = Obj("EventResultsScreen", e);
        Txt("ResultText", results.transform, "");
        // The scroll views get a RectTransform.
        var resultScroll = Obj("ResultScrollView", results.transform, rect: true);
        Btn("AgreeButton", results.transform, "Agree", vm.BustAgree);
        Btn("DisagreeButton", results.transform, "Disagree", vm.BustDisagree);

        var eventLog = Obj("EventLogWindow", e);
        var eventLogScroll = Obj("EventLogScrollView", eventLog.transform, rect: true);
        Btn("CloseButton", eventLog.transform, "Close", vm.CloseEventLogWindow);

        var snitchWindow = Obj("SnitchingWindow", e);
        var s = snitchWindow.transform;
        var playerButtons = Obj("PlayerButtons", s);
        // Six player buttons and four rule buttons start with the unselected sprite. The
        // ViewManager gets both the selected and unselected sprites at the end.
        for (int i = 1; i <= 6; i++) Btn("PlayerButton" + i, playerButtons.transform, "Player " + i).image.sprite = unselected;
        var ruleButtons = Obj("RuleButtons", s);
        for (int i = 1; i <= 4; i++) Btn("RuleButton" + i, ruleButtons.transform, "Rule " + i).image.sprite = unselected;
        Field("RulesBrokenInput", s);
        Btn("SubmitButton", s, "Submit", vm.SubmitSnitching);
        Btn("CloseButton", s, "Close", snitching.CloseSnitchWindow);

        var kingRulesWindow = Obj("KingRulesWindow", e);
        // Four rule texts, KingRules1 to KingRules4, start empty.
        for (int i = 0; i < 4; i++) Txt("KingRules" + (i + 1), kingRulesWindow.transform, "");
        var closeKingRules = Btn("CloseKingRulesButton", kingRulesWindow.transform, "Close", uiButtons.CloseKingRules).gameObject;

        var basicRules = Txt("BasicRulesWindow", e,
            "Flip a card from the deck on your turn; its value starts an event. Break a King's rule and be snitched on.")
            .gameObject;
        Btn("CloseButton", basicRules.transform, "Close", uiButtons.CloseBasicRules);

        var gameOver = Obj("GameOverScreen", e);
        var gameOverScroll = Obj("GameOverScrollView", gameOver.transform);
        // The header row sits at local y -35 inside the game-over scroll view. Its 14 column
        // titles line up with the 14 columns of the row prefab.
        var header = Obj("HeaderRow", gameOverScroll.transform, 0f, -35f);
        string[] columns = { "Player", "Drinks", "Given", "Received", "Rounds as lady", "Drinks as lady", "Rules broken",
            "Times snitched", "Nemesis", "Target", "Most votes from", "Most drinks from", "Most votes to", "Most drinks to" };
        for (int i = 0; i < columns.Length; i++) Txt("Column" + (i + 1), header.transform, columns[i]);

        // Windows start closed
        foreach (var w in new[] { selectPlayer, textInput, popUp, textWindow, cardDisplay, snitchVote, announcementScreen,
            raceVote, pyramidControls, drinkCounter, results, eventLog, snitchWindow, kingRulesWindow, basicRules, gameOver })
            w.SetActive(false);

        // The slapper's button
        var slapper = Obj("Slapper", null, rect: true);
        // The Slap button is hidden and the dimmer, which is half-transparent black, is hidden
        // too. SlapperButton and the ViewManager both get the same Slap object.
        var slapperButton = slapper.AddComponent<SlapperButton>();
        var slap = Btn("SlapButton", slapper.transform, "Slap!", slapperButton.OnButtonSlap).gameObject;
        var dimmer = Obj("SlapperDimmer", slapper.transform);
        dimmer.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        slap.SetActive(false);
        dimmer.SetActive(false);
        Set(slapperButton, "slapperButton", slap);
        Set(slapperButton, "slapperDimmer", dimmer);

        // The waterfall's window
        var waterfallObject = new GameObject("Waterfall");
        // The waterfall window and its timer and buttons all start hidden. Waterfall gets each of
        // them, plus the player item prefab and the DONE sprite, by field name.
        var waterfall = waterfallObject.AddComponent<Waterfall>();
        var window = Obj("WaterfallWindow", waterfallObject.transform);
        var wt = window.transform;
        var statusText = Txt("StatusText", wt, "").gameObject;
        var drinkTimer = Txt("DrinkTimer", wt, "00 : 00").gameObject;
        var startButton = Btn("StartButton", wt, "Start", waterfall.onStartWaterfall).gameObject;
        var cancelButton = Btn("CancelButton", wt, "Cancel", waterfall.onCountdownCanceled).gameObject;
        var stopButton = Btn("StopButton", wt, "Stop", waterfall.onStopDrinking).gameObject;
        foreach (var w in new[] { drinkTimer, startButton, cancelButton, stopButton, window }) w.SetActive(false);
        Set(waterfall, "waterfallWindow", window);
        Set(waterfall, "playerItemPrefab", waterfallPlayerItem);
        Set(waterfall, "startButton", startButton);
        Set(waterfall, "cancelButton", cancelButton);
        Set(waterfall, "stopButton", stopButton);
        Set(waterfall, "statusText", statusText);
        Set(waterfall, "drinkTimer", drinkTimer);
        Set(waterfall, "DONE", done);

        // Wiring
        Set(sceneMgr, "dealCardsButton", dealCards);
        // The king rules window is shared by KingRuleManager, UIButtons and SnitchingButton.
        Set(kingRules, "_kingRulesWindow", kingRulesWindow);
        // Both scripts get the same four fields by the same names, so UIButtons and
        // SnitchingButton must each declare all four.
        foreach (MonoBehaviour ui in new MonoBehaviour[] { uiButtons, snitching })
        {
            Set(ui, "_kingRulesWindow", kingRulesWindow);
            Set(ui, "_snitchingWindow", snitchWindow);
            Set(ui, "_closeKingRulesButton", closeKingRules);
            Set(ui, "_basicRulesWindow", basicRules);
        }

        // Fields that can be assigned directly are set directly. The rest go through Set, which
        // also reaches private fields.
        vm.eventCanvas = eventCanvas;
        vm.playerSelectWindow = selectPlayer;
        Set(vm, "textInputWindow", textInput);
        vm.announcementScreen = announcementScreen;
        vm.announcementTextWindow = textWindow;
        vm.announcementPopUp = popUp;
        vm.cardDisplay = cardDisplay;
        vm.raceVoteWindow = raceVote;
        Set(vm, "buttonPrefab", playerButton);
        Set(vm, "dealCardsButton", dealCards);
        vm.DiscardPile = discardPile;
        Set(vm, "pyramidControls", pyramidControls);
        Set(vm, "pyramidDrinkCounter", drinkCounter);
        Set(vm, "slapperButton", slap);
        Set(vm, "textAnswerTimer", textAnswerTimer);
        Set(vm, "selectPlayerTimer", selectPlayerTimer);
        Set(vm, "voteTimer", voteTimer);
        Set(vm, "eventResultsScreen", results);
        Set(vm, "resultScrollView", resultScroll);
        Set(vm, "CategoryTextPrefab", categoryText);
        Set(vm, "BustButton", bust);
        Set(vm, "eventLogWindow", eventLog);
        Set(vm, "EventLogScrollView", eventLogScroll);
        Set(vm, "SnitchingWindow", snitchWindow);
        Set(vm, "GameOverScreen", gameOver);
        Set(vm, "GameOverScrollView", gameOverScroll);
        Set(vm, "GameOverPlayerRowPrefab", gameOverPlayerRow);
        Set(vm, "TextWindowBustButton", textWindowBust);
        Set(vm, "SnitchVoteWindow", snitchVote);
        vm.unselectedSprite = unselected;
        vm.selectedSprite = selected;
    }

    // A race ace at the start line
    static void Ace(string name, float y, string face)
    {
        var ace = Obj(name, null, -92.9f, y);
        // First throws if no face sprite has this name.
        ace.AddComponent<SpriteRenderer>().sprite = cardFaces.First(f => f.name == face);
        ace.AddComponent<MoveAce>();
    }

    // ---- helpers

    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // A scene as loaded: what the builder made gets the serializer's defaults
    static void Build(System.Action build)
    {
        // Takes a snapshot of the scripts before the builder runs. Only scripts created by the
        // builder get defaults, and scripts from kept objects such as the NetworkManager are left
        // alone.
        var before = new HashSet<MonoBehaviour>(Resources.FindObjectsOfTypeAll<MonoBehaviour>());
        build();
        // Defaults are filled after the builder's Set calls. Because Serialized only fills fields
        // that are still null, wired fields keep their values.
        foreach (var c in Resources.FindObjectsOfTypeAll<MonoBehaviour>())
            if (!before.Contains(c)) Serialized(c);
    }

    // A prefab: the serializer's defaults all through, then an asset
    static GameObject Prefab(GameObject go)
    {
        // The whole tree is visited, so child scripts get defaults too.
        Defaults(go);
        return go.AsPrefab();
    }

    static void Defaults(GameObject go)
    {
        foreach (var c in go.GetComponents<MonoBehaviour>()) Serialized(c);
        // Recurses into each child, to any depth.
        foreach (Transform child in go.transform) Defaults(child.gameObject);
    }

    // Unity's serializer leaves no serialized string, list or array of a script null
    static void Serialized(MonoBehaviour c)
    {
        // Walks from the script's own type up through its base types, stopping at the first type
        // outside the game's assembly (the one holding PlayerManager). Library base classes are
        // left alone. The DeclaredOnly flag makes each step read only that type's own fields.
        for (var type = c.GetType(); type != null && type.Assembly == typeof(PlayerManager).Assembly; type = type.BaseType)
            foreach (var f in type.GetFields(Fields))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                // A field is skipped if it is readonly, marked NonSerialized, non-public without
                // SerializeField, or already non-null.
                if (f.IsInitOnly || f.IsNotSerialized || !serialized || f.GetValue(c) != null) continue;
                var t = f.FieldType;
                // A string becomes "", an array becomes an empty array of its element type, and a
                // List<> becomes a new empty list. Any other type stays null; for example, an
                // unset private [SerializeField] int[] becomes new int[0].
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, System.Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, System.Activator.CreateInstance(t));
            }
    }

    // An object under parent (or a root) at a local position; rect gives it a RectTransform
    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f, bool rect = false)
    {
        var go = new GameObject(name);
        // The RectTransform is added before parenting, so the object is placed with it.
        if (rect) go.AddComponent<RectTransform>();
        // Passing false to SetParent keeps the local values instead of the world position. With no
        // parent, the object is a root and its local position is its world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A button with its Image and a child Text label; onClick wired as the editor would
    static Button Btn(string name, Transform parent, string label, UnityAction onClick = null)
    {
        var go = Obj(name, parent);
        var button = go.AddComponent<Button>();
        go.AddComponent<Image>();
        Txt("Text", go.transform, label);
        // The listener is added only when onClick is given. Buttons built without one get no click
        // listener here.
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    // An input field and the child Text that shows what is typed
    static InputField Field(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var field = go.AddComponent<InputField>();
        // The field shows its text through the child Text named "Text".
        field.textComponent = Txt("Text", go.transform, "");
        return field;
    }

    // Sets a serialized field, private ones too, as the editor would
    static void Set(object target, string field, object value)
    {
        // The search starts at the object's own type and moves toward its base types, so a field
        // declared on a base class is found too.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, Fields);
            if (f != null) { f.SetValue(target, value); return; }
        }
        // A misspelled or missing field name fails when the scene builds, naming the type and the
        // field.
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
