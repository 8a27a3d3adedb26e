/*
 * Runs a one-player pyramid card game on the server with Mirror and mirrors its state to clients
 * through RPCs. startPyramid builds and shuffles a 52-card deck, spawns a networked object per
 * card, and lays the last 15 into a five-row pyramid. It then switches clients to the pyramid
 * camera and enlarges the bottom row. The client picks a card and a color through PlayerManager
 * commands, which call back into CardSelected and MakeBet. A right color climbs one row; a wrong
 * one adds drinks and, after a half-second countdown in Update, swaps the card for one from the
 * front of the deck.
 */
using System.Collections.Generic;
using System;
using Mirror;
using UnityEngine;

public class Pyramid : NetworkBehaviour
{
    private TheLadyScript theLady;
    private EventHandler eventHandler;
    private GameObject basicUI;

    /// <summary>
    /// Connection given to startPyramid; it receives authority over every spawned card and is the
    /// only one whose selections CardSelected accepts.
    /// </summary>
    private NetworkConnection playerConn;

    public GameObject cardPrefab;

    /// <summary>
    /// GenerateDeck joins a suit and a value, giving names such as "CA" or "H10".
    /// </summary>
    public static string[] suits = new string[] { "C", "D", "H", "S" };
    public static string[] values = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

    /// <summary>
    /// Shuffled card names; PyramidDeal walks this list in order, so index i here matches index i
    /// in cardsInDeck.
    /// </summary>
    public List<string> deck;
    
    /// <summary>
    /// Server-side card objects; the pyramid uses indexes 37 to 51 and refills are drawn from index
    /// 0 upward.
    /// </summary>
    public List<GameObject> cardsInDeck;
    /// <summary>
    /// Client-side copy of cardsInDeck, rebuilt by RpcSetupCardsForClients and read by
    /// RpcHighlightNextLevel.
    /// </summary>
    public List<GameObject> cardsInClientDeck;

    /// <summary>
    /// Index into cardsInDeck of the next refill card; MakeBet ends the event on a wrong guess once
    /// it reaches 36.
    /// </summary>
    private int nextRefillCard;

    /// <summary>
    /// Height passed to each discarded card, raised by .03 per discard so discards stack.
    /// </summary>
    private float pyramidDiscardPile;

    /// <summary>
    /// Set by MakeBet on a wrong guess; Update then waits out timer before calling ReplaceCard.
    /// </summary>
    private bool timerActive;
    private float timer = .5f;

    /// <summary>
    /// Level 1 is the bottom row (positions 11-15) and level 5 the single top card (position 1).
    /// </summary>
    private int currentLevel = 1; // 1-5
    /// <summary>
    /// Per-row counters decremented on each right guess; checkNextLevel skips any row whose counter
    /// is 0. Level 5 has none because a right guess there ends the event.
    /// </summary>
    private int cardsLeftInLevel1 = 5;
    private int cardsLeftInLevel2 = 4;
    private int cardsLeftInLevel3 = 3;
    private int cardsLeftInLevel4 = 2;
    
    private GameObject selectedCard;
    /// <summary>
    /// "Red" when the selected card's suit is H or D, otherwise "Black"; MakeBet compares the guess
    /// against it.
    /// </summary>
    public string selectedCardColor;
    private PlayerManager playerManager;

    private ViewManager viewManager;
    private int pyramidDrinks;

    void Awake()
    {
        theLady = FindObjectOfType<TheLadyScript>();
        basicUI = GameObject.Find("BasicUI");
        // Assumes the local client connection already has a player identity when this object
        // wakes.
        NetworkIdentity identity = NetworkClient.connection.identity;
        playerManager = identity.GetComponent<PlayerManager>();
        viewManager = FindObjectOfType<ViewManager>();
        eventHandler = FindObjectOfType<EventHandler>();
    }

    [Server]
    public void startPyramid(NetworkConnection playerConnection)
    {
        // A non-empty list means an earlier game ran, so its cards are destroyed and counters
        // reset; on the first call the field initializers supply the same values.
        if(cardsInDeck.Count > 0)
        {
            Debug.Log("Removing old cards");
            foreach(GameObject card in cardsInDeck)
            {
                NetworkServer.Destroy(card);
                
            }
            foreach (GameObject card in cardsInDeck)
            {
                Debug.Log(card.name);
            }
            cardsInDeck.Clear();
            //reset pyramid variables
            currentLevel = (1);
            nextRefillCard = (0);
            pyramidDiscardPile = (0.0f);
            selectedCard = null;
            cardsLeftInLevel1 = 5;
            cardsLeftInLevel2 = 4;
            cardsLeftInLevel3 = 3;
            cardsLeftInLevel4 = 2;
            pyramidDrinks = 0;
        }
        playerConn = playerConnection;
        // Order matters: cards must be spawned and positioned before highlighting, since
        // FindCardsToHighlight reads the positions assigned during PyramidDeal.
        deck = GenerateDeck();
        Shuffle(deck);
        PyramidDeal();
        RpcMoveToPyramidScene();
        FindCardsToHighlight(1);
        RpcSetupCardsForClients(cardsInDeck);
    }

    [Server]
    public List<string> GenerateDeck()
    {
        List<string> newDeck = new List<string>();
        foreach(string s in suits)
        {
            foreach(string v in values)
            {
                newDeck.Add(s + v);
            }
        }
        return newDeck;
    }

    [Server]
    private void Shuffle<T>(List<T> list) {
        
        // Fisher-Yates: each pass picks k in [0, n) and swaps it into the last unshuffled slot.
        // For 52 cards, the first k in 0..51 lands at index 51.
        System.Random rand = new System.Random();
        int n = list.Count;

        while(n > 1)
        {
            int k = rand.Next(n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    [Server]
    private void PyramidDeal() 
    {
        //deal the cards
        float increment = .03f;
        foreach(string s in deck)
        {
            GameObject card = Instantiate(cardPrefab,new Vector3(-94,44.5f,transform.position.z-increment),Quaternion.identity);
            card.name = s;
            increment += .03f;
            card.GetComponent<Selectable>().cardName = s;
            card.GetComponent<Selectable>().inDeckPile = true;
            // Spawning with playerConn gives that client authority over the card.
            NetworkServer.Spawn(card, playerConn);
            cardsInDeck.Add(card);
        }

        //assign cards to pyramid
        for(int i = 0; i < 15;i++)
        {
            // i = 0 maps index 51 to position 1 (top) and i = 14 maps index 37 to position 15, so
            // the pyramid takes the last 15 cards.
            int cardPosition = 52 - i - 1;
            RpcAssignCardToPyramid(cardsInDeck[cardPosition],i + 1);
        }
    }

    [ClientRpc]
    void RpcSetupCardsForClients(List<GameObject> cardsInDeck)
    {
        cardsInClientDeck.Clear();
        foreach(GameObject card in cardsInDeck)
        {
            Debug.Log(card.name);
            cardsInClientDeck.Add(card);
        }
    }

    [ClientRpc]
    void RpcAssignCardToPyramid(GameObject card, int position)
    {
        // Positions outside 1-15 keep this default spot.
        Vector3 originalPosition = new Vector3(-100,50,0);
        // The position recorded here is what getPosition later returns to FindCardsToHighlight and
        // ReplaceCard.
        card.GetComponent<PyramidCardLogic>().setPosition(position);
        // Rows step down by 1.75 in y (48, 46.25, 44.5, 42.75, 41) and cards in a row are 2 apart
        // in x, centred near -100, with 1, 2, 3, 4 and 5 cards per row.
        switch(position)
        {
            case 1:
                originalPosition = new Vector3(-100,48,0);
                break;
            case 2:
                originalPosition = new Vector3(-101,46.25f,0);
                break; 
            case 3:
                originalPosition = new Vector3(-99,46.25f,0);
                break; 
            case 4:
                originalPosition = new Vector3(-102,44.5f,0);
                break;
            case 5:
                originalPosition = new Vector3(-100,44.5f,0);
                break;
            case 6:
                originalPosition = new Vector3(-98,44.5f,0);
                break;
            case 7:
                originalPosition = new Vector3(-103,42.75f,0);
                break;
            case 8:
                originalPosition = new Vector3(-101,42.75f,0);
                break;
            case 9:
                originalPosition = new Vector3(-99,42.75f,0);
                break;
            case 10:
                originalPosition = new Vector3(-97,42.75f,0);
                break;
            case 11:
                originalPosition = new Vector3(-104,41,0);
                break;
            case 12:
                originalPosition = new Vector3(-102,41,0);
                break;
            case 13:
                originalPosition = new Vector3(-100,41,0);
                break;
            case 14:
                originalPosition = new Vector3(-98,41,0);
                break;
            case 15:
                originalPosition = new Vector3(-96,41,0);
                break;          

        }
        card.GetComponent<PyramidCardLogic>().MoveToPyramid(originalPosition); 
    }

    [ClientRpc]
    void RpcMoveToPyramidScene()
    {
        // Client-side references may not have been found in Awake, so they are looked up again
        // before use.
        if(!theLady) {
            theLady = FindObjectOfType<TheLadyScript>(); 
        }
        if(!basicUI) {
            basicUI = GameObject.Find("BasicUI"); 
        }
        // Cameras are re-fetched through setCameras if either is missing before toggling them.
        if(!(theLady.mainCamera != null) || !(theLady.pyramidCamera != null)){
            theLady.setCameras();
        }
        theLady.mainCamera.enabled = false;
        theLady.pyramidCamera.enabled = true;
        basicUI.SetActive(false);
        viewManager.showDrinkCounter();
    }

    [ClientRpc]
    void RpcMoveOutOfPyramidScene()
    {
        theLady.mainCamera.enabled = true;
        theLady.pyramidCamera.enabled = false;
        basicUI.SetActive(true);
    }

    public void SelectCard(GameObject card, int position)
    {
        // Only the netId and position are sent, and the command goes through PlayerManager rather
        // than directly to this object.
        uint uID = card.GetComponent<NetworkIdentity>().netId;
        playerManager.CmdSelectCard(uID,position);
    }

    [Server]
    public void CardSelected(uint objectId,int position, NetworkConnection connection)
    {
        GameObject card = NetworkServer.spawned[objectId].gameObject;
        // Picks from any other connection are ignored and leave the current highlight in place.
        if(connection != playerConn)
        {
            return;
        }
        // The old highlight is cleared before validation, so an invalid pick unhighlights the
        // previous card but keeps it as selectedCard.
        if(selectedCard)
        {
            RpcHighlightCard(selectedCard,false);
        }
        bool validCard = false;
        // Only the current row is selectable. Example: at level 2, position 8 is accepted and
        // position 12 is rejected.
        switch(currentLevel)
        {
            case 1:
                if(position >= 11) { validCard = true; }
                break;
            case 2:
                if(position >= 7 && position < 11) { validCard = true; }
                break;
            case 3:
                if(position >= 4 && position < 7) { validCard = true; }
                break;
            case 4:
                if(position == 2 || position == 3) { validCard = true; }
                break;
            case 5:
                if(position == 1) { validCard = true; }
                break;
        }
        if(validCard)
        {
            selectedCard = card;
            if(selectedCard.GetComponent<Selectable>().suit == "H" || selectedCard.GetComponent<Selectable>().suit == "D") { selectedCardColor = "Red"; }
            else { selectedCardColor = "Black"; }
            RpcHighlightCard(selectedCard,true);
            TargetShowControls(playerConn);
        }
    }

    [ClientRpc]
    void RpcHighlightCard(GameObject card, bool isHighlighted)
    {
        // Halo is fetched by type name and its enabled property is set through reflection.
        Component halo = card.GetComponent("Halo");
        halo.GetType().GetProperty("enabled").SetValue(halo, isHighlighted, null);
    }

    [Server]
    void FindCardsToHighlight(int level)
    {
        // Slots not filled remain 0.
        uint[] highlightedCards = new uint[5]; // max amount of cards to highlight
        int counter = 0;
        // Uses the same row ranges as CardSelected, checked against the given level.
        foreach(GameObject card in cardsInDeck)
        {
            int cardPosition = card.GetComponent<PyramidCardLogic>().getPosition();
            if(cardPosition >= 11 && level == 1) 
            { 
                highlightedCards[counter] = card.GetComponent<NetworkIdentity>().netId;
                counter++;
            }
            else if(cardPosition >= 7 && cardPosition < 11 && level == 2) 
            { 
                highlightedCards[counter] = card.GetComponent<NetworkIdentity>().netId;
                counter++;
            }
            else if(cardPosition >= 4 && cardPosition < 7 && level == 3) 
            { 
                highlightedCards[counter] = card.GetComponent<NetworkIdentity>().netId;
                counter++;
            }
            else if((cardPosition == 2 || cardPosition == 3) && level == 4) 
            { 
                highlightedCards[counter] = card.GetComponent<NetworkIdentity>().netId;
                counter++;
            }
            else if(cardPosition == 1 && level == 5) 
            { 
                highlightedCards[counter] = card.GetComponent<NetworkIdentity>().netId;
                counter++;
            }
        }
        RpcHighlightNextLevel(highlightedCards);
    }

    [ClientRpc]
    void RpcHighlightNextLevel(uint[] highlightedCards)
    {
        foreach(GameObject card in cardsInClientDeck)
        {
            // Every client card is reset to .2 scale, then cards whose netId is in the list grow
            // to .22, marking the playable row.
            card.transform.localScale = new Vector3(.2f,.2f,0);
            for(int i = 0; i < highlightedCards.Length;i++)
            {
                if(card.GetComponent<NetworkIdentity>().netId == highlightedCards[i])
                {
                    card.transform.localScale = new Vector3(.22f,.22f,0);
                    break;
                }
            }
        }
    }

    [TargetRpc]
    void TargetShowControls(NetworkConnection target)
    {
        if(!viewManager) {
            viewManager = FindObjectOfType<ViewManager>();
        }
        viewManager.ShowPyramidControls();
    }

    public void MakeChoice(bool isRed)
    {
        playerManager.CmdMakePyramidChoice(isRed);
    }

    [Server]
    public void MakeBet(bool isRed)
    {
        // The card is turned face up for every client before the result is decided, whether the
        // guess is right or wrong.
        RpcFlipCard(selectedCard);
        if(selectedCardColor == "Red")
        {
            if(isRed) //move to next round
            {
                // A right guess on the top card finishes the event without touching the row
                // counters.
                if(currentLevel == 5)
                {
                    eventHandler.EventEnded("Pyramid",pyramidDrinks,"");
                    RpcEndEvent();
                    return;
                }
                // Example: a right guess at level 2 drops cardsLeftInLevel2 from 4 to 3, and
                // checkNextLevel(3) then selects level 3.
                removeCardsFromTracker(currentLevel);
                checkNextLevel(currentLevel+1);
            }
            else
            {
                // A wrong guess costs the current level in drinks, so missing at level 3 adds 3.
                pyramidDrinks += currentLevel;
                RpcUpdateDrinkCounter(pyramidDrinks);
                // With 36 refills drawn from indexes 0-35, the refill index never reaches the
                // pyramid cards at 37-51.
                if(nextRefillCard >= 36)
                {
                    eventHandler.EventEnded("Pyramid",pyramidDrinks,"");
                    RpcEndEvent();
                    return;
                }
                // The face-up card stays visible for the timer before ReplaceCard swaps it out.
                timerActive = true;
            }
        }
        else
        {
            if(!isRed) //move to next round
            {
                if(currentLevel == 5)
                {
                    eventHandler.EventEnded("Pyramid",pyramidDrinks,"");
                    RpcEndEvent();
                    return;
                }
                removeCardsFromTracker(currentLevel);
                checkNextLevel(currentLevel+1);
            }
            else
            {
                pyramidDrinks += currentLevel;
                RpcUpdateDrinkCounter(pyramidDrinks);
                if(nextRefillCard >= 36)
                {
                    eventHandler.EventEnded("Pyramid",pyramidDrinks,"");
                    RpcEndEvent();
                    return;
                }
                timerActive = true;
            }
        }
    }

    [ClientRpc]
    void RpcFlipCard(GameObject selectedCard)
    {
        selectedCard.GetComponent<Selectable>().faceUp = true;
    }

    private void removeCardsFromTracker(int currentLevel)
    {
        // Level 5 has no case; MakeBet returns before calling this on the top card.
        switch(currentLevel)
        {
            case 1:
                cardsLeftInLevel1--;
                break;
            case 2:
                cardsLeftInLevel2--;
                break;
            case 3:
                cardsLeftInLevel3--;
                break;
            case 4:
                cardsLeftInLevel4--;
                break;
        }
    }

    [ClientRpc]
    void RpcUpdateDrinkCounter(int pyramidDrinks) 
    {
        viewManager.UpdatePyramidDrinkCounter(pyramidDrinks);
    }

    private void checkNextLevel(int initialLevel)
    {
        // Chooses the lowest level at or above initialLevel whose row counter is non-zero, falling
        // back to 5. The first branch only applies when initialLevel is 1.
        if(cardsLeftInLevel1 != 0 && initialLevel == 1) { currentLevel = 1; }
        else if(cardsLeftInLevel2 != 0 && initialLevel <= 2) { currentLevel = 2; }
        else if(cardsLeftInLevel3 != 0 && initialLevel <= 3) { currentLevel = 3; }
        else if(cardsLeftInLevel4 != 0 && initialLevel <= 4) { currentLevel = 4; }
        else {currentLevel = 5; }
        FindCardsToHighlight(currentLevel);
    }

    [ClientRpc]
    void RpcEndEvent()
    {
        // Cards are not destroyed here; they remain until the next startPyramid destroys them.
        theLady.mainCamera.enabled = true;
        theLady.pyramidCamera.enabled = false;
        basicUI.SetActive(true);
        viewManager.hideDrinkCounter();
    }

    [Server]
    void ReplaceCard()
    {
        // The refill takes over the exact slot the wrong card held, so the row's positions stay
        // filled.
        int holePosition = selectedCard.GetComponent<PyramidCardLogic>().getPosition();
        RpcAssignCardToPyramid(cardsInDeck[nextRefillCard],holePosition);
        nextRefillCard++;
        // The wrong card goes to the discard pile after the refill is placed, then the current row
        // is highlighted again.
        RpcDiscard(selectedCard,pyramidDiscardPile);
        pyramidDiscardPile += .03f;
        RpcHighlightCard(selectedCard,false);
        FindCardsToHighlight(currentLevel);
    }

    [ClientRpc]
    void RpcDiscard(GameObject card, float pileHeight)
    {
        card.GetComponent<PyramidCardLogic>().Discard(pileHeight);
    }

    // Update is called once per frame
    void Update()
    {
        // timerActive is only set by the server-side MakeBet, so only the server counts down and
        // calls the server-only ReplaceCard.
        if(timerActive)
        {
            if(timer > 0) timer -= Time.deltaTime;
            else 
            {
                // The timer resets to .5 before replacing, ready for the next wrong guess.
                timer = .5f;
                timerActive = false;
                ReplaceCard();
            }
        }
    }
}
