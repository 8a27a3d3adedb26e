/*
 * Runs a networked card horse race with Mirror. The server builds a 52-card deck, shuffles it,
 * spawns one card object per entry, and sends clients into the race camera and the betting window.
 * Each CardFlip with a suit letter moves that suit's ace on clients and counts its position on the
 * server; the first suit to reach 6 ends the race through a delayed coroutine that hands the suit
 * to EventHandler. After each forward move, aces call CheckPointCheck. Once every suit has reached
 * a checkpoint level, that checkpoint card flips and the ace of its suit moves back one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class HorseRace : NetworkBehaviour
{
    /// <summary>
    /// Indexed in GenerateDeck order: clubs A to K, then diamonds, hearts and spades.
    /// HorseCardRenderer picks faces by this index.
    /// </summary>
    public Sprite[] cardFaces;
    public GameObject cardPrefab;
    /// <summary>
    /// Set back to 52 after every deal.
    /// </summary>
    public int cardsLeftInDeck = 52;
    public int playerAmount = 5;
    private Announcements announcements;
    private TheLadyScript theLady;
    private EventHandler eventHandler;
    private ViewManager viewManager;
    [SerializeField] private GameObject basicUI;
    [SerializeField] private GameObject eventCanvas;
    [SerializeField] public GameObject bettingwindow;
    /// <summary>
    /// Combined suit-first with values, giving card names such as "CA" or "H10".
    /// </summary>
    public static string[] suits = { "C", "D", "H", "S" };
    public static string[] values = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
    public List<string> deck;
    public List<GameObject> cardsInDeck;
    public float discardPileStack;
    /// <summary>
    /// Steps each suit's ace has advanced on this instance. Reaching 6 wins in CardFlip, and a
    /// flipped checkpoint of that suit takes one step off.
    /// </summary>
    private int spadePosition;
    private int heartPosition;
    private int diamondPosition;
    private int clubPosition;
    private GameObject AceHearts, AceSpades, AceDiamonds, AceClubs;
    /// <summary>
    /// Each checkpoint card is flipped at most once per race; RpcResetCheckPointsAndAces clears
    /// these flags.
    /// </summary>
    private bool checkpoint1Claimed = false;
    private bool checkpoint2Claimed = false;
    private bool checkpoint3Claimed = false;
    private bool checkpoint4Claimed = false;
    private bool checkpoint5Claimed = false;
    /// <summary>
    /// Filled by RpcAssignCheckPoints from cardsInDeck indices 47 down to 43.
    /// </summary>
    public GameObject Checkpoint1, Checkpoint2, Checkpoint3, Checkpoint4, Checkpoint5;
    private GameObject[] PlayerList;

    // Start is called before the first frame update
    void Start()
    {
        // The four aces are looked up once by exact scene object name.
        AceHearts = GameObject.Find("AceOfHearts");
        AceSpades = GameObject.Find("AceOfSpades");
        AceDiamonds = GameObject.Find("AceOfDiamonds");
        AceClubs = GameObject.Find("AceOfClubs");
        announcements = FindObjectOfType<Announcements>();
        eventHandler = FindObjectOfType<EventHandler>();
        viewManager = FindObjectOfType<ViewManager>();
        // The betting window and event canvas come from ViewManager, replacing any serialized
        // values.
        bettingwindow = viewManager.raceVoteWindow;
        eventCanvas = viewManager.eventCanvas;
    }

    [Server]
    public void SetupRace()
    {
        // The deck must be generated and shuffled before RaceDeal, because RaceDeal spawns cards
        // in deck order and fixes checkpoints by list index.
        deck = GenerateDeck();
        Shuffle(deck);
        RaceDeal();
        cardsLeftInDeck = 52;
        RpcMoveToRaceScene();
        RpcStartBetting();
    }

    [ClientRpc]
    void RpcStartBetting()
    {
        // References are fetched again here in case this RPC arrives before this client's Start
        // has filled them.
        if (!bettingwindow || !eventCanvas)
        {
            bettingwindow = viewManager.raceVoteWindow;
            eventCanvas = viewManager.eventCanvas;
        }
        eventCanvas.SetActive(true);
        bettingwindow.SetActive(true);
        viewManager.gameType = "Voting";
        viewManager.StartTimer();
    }

    [Server]
    public void ResetRace()
    {
        GameObject[] cards = GameObject.FindGameObjectsWithTag("RaceCard");       
        foreach (GameObject card in cards) {
            Destroy(card);
        }
        // Clearing the list keeps indices 43 to 47 pointing at the newly dealt cards. Without it
        // the list would keep the destroyed cards in front and grow to 104 entries.
        cardsInDeck.Clear();
        // Aces, checkpoint flags and position counters are reset on the clients before the new
        // deal.
        RpcResetCheckPointsAndAces();
        deck = GenerateDeck();
        Shuffle(deck);
        RaceDeal();
        cardsLeftInDeck = 52;
        RpcMoveToRaceScene();
        RpcStartBetting();
    }

    // Random order of the cards
    [Server]
    private void Shuffle<T>(List<T> list)
    {
        // Fisher–Yates shuffle: each pass picks k in [0, n-1] and swaps it into the last
        // unshuffled slot. With 52 cards, the first pass swaps a random index into slot 51, the
        // next into slot 50, and so on down to slot 1.
        var rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            int k = rng.Next(n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Not server-only, because HorseCardRenderer also calls it on clients to map names to sprites.
    /// Each call returns a new 4 × 13 = 52-entry list in suit-major order.
    /// </summary>
    public List<string> GenerateDeck()
    {
        var tempDeck = new List<string>();
        foreach (string s in suits)
        {
            foreach (string v in values)
            {
                tempDeck.Add(s + v);
            }
        }
        return tempDeck;
    }

    [ClientRpc]
    private void RpcResetCheckPointsAndAces()
    {
        AceHearts.GetComponent<MoveAce>().ResetAce();
        AceSpades.GetComponent<MoveAce>().ResetAce();
        AceDiamonds.GetComponent<MoveAce>().ResetAce();
        AceClubs.GetComponent<MoveAce>().ResetAce();
        checkpoint1Claimed = false;
        checkpoint2Claimed = false;
        checkpoint3Claimed = false;
        checkpoint4Claimed = false;
        checkpoint5Claimed = false;
        spadePosition = 0; heartPosition = 0; diamondPosition = 0; clubPosition = 0;
    }

    [ClientRpc]
    private void RpcMoveToRaceScene()
    {
        if (!theLady)
        {
            theLady = FindObjectOfType<TheLadyScript>();
        }
        
        if (!basicUI)
        {
            basicUI = GameObject.Find("BasicUI");
        }

        theLady.setCameras(); // Make sure theLady has the right cameras
        theLady.mainCamera.enabled = false; // Move from main camera view
        theLady.raceCamera.enabled = true; // Move to race camera view

        basicUI.SetActive(false);
    }

    [ClientRpc]
    private void RpcMoveOutOfRaceScene()
    {
        if (!theLady)
        {
            theLady = FindObjectOfType<TheLadyScript>();
        }

        if (!basicUI)
        {
            basicUI = GameObject.Find("BasicUI");
        }

        theLady.mainCamera.enabled = true; // Move back to main camera view
        theLady.raceCamera.enabled = false; // Move out of race camera view

        basicUI.SetActive(true);
    }

    [Server]
    private void RaceDeal()
    {
        // Each card is placed 0.03 closer on z than the previous one, so the stack layers in deck
        // order. The first card sits at z − 0.03 and the 52nd at z − 1.56.
        var zPos = 0.03f;
        var cardRank = 1;

        foreach (string cardName in deck)
        {
            var deckCard = Instantiate(cardPrefab, new Vector3(-84.9f, 14.4f, transform.position.z - zPos), Quaternion.identity);           
            // The object name is set to match its deck entry and its Selectable cardName.
            deckCard.name = cardName; // Set card name to match the name within deck            
            zPos += 0.03f;

            deckCard.GetComponent<Selectable>().cardName = cardName;
            deckCard.GetComponent<Selectable>().inDeckPile = true;
            // Cards are spawned to clients after their Selectable fields are set, and added to
            // cardsInDeck in deck order.
            NetworkServer.Spawn(deckCard);
            cardsInDeck.Add(deckCard);
            cardRank += 1;
        }
        RpcAssignCheckPoints(cardsInDeck);
    }

    /// <summary>
    /// Lays five cards in a row at y 21.9, from x −90.4 to −80.4 in 2.5 steps, each turned 90°.
    /// These x values equal MoveAce steps 1 to 5, so checkpoint N sits beside an ace standing on
    /// step N.
    /// </summary>
    [ClientRpc]
    private void RpcAssignCheckPoints(List<GameObject> cardsInDeck)
    {
        // Last row of cards, making them into the checkpoints:
        cardsInDeck[47].transform.position = new Vector3(-90.4f, 21.9f, 0);
        cardsInDeck[47].transform.Rotate(0, 0, 90);
        Checkpoint1 = cardsInDeck[47];

        cardsInDeck[46].transform.position = new Vector3(-87.9f, 21.9f, 0);
        cardsInDeck[46].transform.Rotate(0, 0, 90);
        Checkpoint2 = cardsInDeck[46];

        cardsInDeck[45].transform.position = new Vector3(-85.4f, 21.9f, 0);
        cardsInDeck[45].transform.Rotate(0, 0, 90);
        Checkpoint3 = cardsInDeck[45];

        cardsInDeck[44].transform.position = new Vector3(-82.9f, 21.9f, 0);
        cardsInDeck[44].transform.Rotate(0, 0, 90);
        Checkpoint4 = cardsInDeck[44];

        cardsInDeck[43].transform.position = new Vector3(-80.4f, 21.9f, 0);
        cardsInDeck[43].transform.Rotate(0, 0, 90);
        Checkpoint5 = cardsInDeck[43];
    }

    /// <summary>
    /// The client-side ace animation is triggered before the server counts the step. A letter other
    /// than H, S, C or D moves nothing and changes no counter. For example, hearts at 5 plus
    /// another "H" reaches 6 and starts EndRaceEvent.
    /// </summary>
    [Server]
    public void CardFlip(string cardSuit)
    {
        RpcMoveAceForwards(cardSuit);
        // EventHandler is fetched again here because EndRaceEvent reports the winner through it.
        if (!eventHandler)
        {
            eventHandler = FindObjectOfType<EventHandler>();
        }

        switch (cardSuit) {
            case "H":
                heartPosition += 1;
                if (heartPosition == 6)
                {
                    StartCoroutine(EndRaceEvent(cardSuit, "Hearts win!")); // Winning card Hearts
                    break;
                }
                else
                {
                    break;
                }
                
            case "S":
                spadePosition += 1;
                if (spadePosition == 6)
                {
                    StartCoroutine(EndRaceEvent(cardSuit, "Spades win!")); // Winning card Spades
                    break;
                }
                else
                {
                    break;
                }

            case "C":
                clubPosition += 1;
                if (clubPosition == 6)
                {
                    StartCoroutine(EndRaceEvent(cardSuit, "Clubs win!")); // Winning card Clubs
                    break;
                }
                else
                {
                    break;
                }
               
            case "D":
                diamondPosition += 1;
                if (diamondPosition == 6)
                {
                    StartCoroutine(EndRaceEvent(cardSuit, "Diamonds win!")); // Winning card Diamonds
                    break;
                }
                else
                {
                    break;
                }
        }
    }

    /// <summary>
    /// The first 2 s wait is longer than the 0.25 s an ace needs for one 2.5-unit step at speed 10.
    /// After that, clients leave the race camera, the winner is announced, and 2 s later
    /// EventHandler receives the winning suit.
    /// </summary>
    IEnumerator EndRaceEvent(string cardSuit, string announcementText)
    {
        yield return new WaitForSeconds(2);
        RpcMoveOutOfRaceScene();
        announcements.MakeAnnouncement("RaceResults", announcementText);
        yield return new WaitForSeconds(2); // the winner is shown before the results replace it
        eventHandler.raceEndedResults(cardSuit);
        StopCoroutine("EndRaceEvent");
    }
    
    /// <summary>
    /// Runs on every client and drives the MoveAce animation there; an unknown suit letter is
    /// ignored.
    /// </summary>
    [ClientRpc]
    public void RpcMoveAceForwards(string cardSuit)
    {
        switch (cardSuit)
        {
            case "H":
                AceHearts.GetComponent<MoveAce>().moveAceForwards();
                break;

            case "S":
                AceSpades.GetComponent<MoveAce>().moveAceForwards();
                break;

            case "C":
                AceClubs.GetComponent<MoveAce>().moveAceForwards();
                break;

            case "D":
                AceDiamonds.GetComponent<MoveAce>().moveAceForwards();
                break;
        }
    }

    // Checks if any Ace needs to be given a CheckPoint card to flip
    
    public void CheckPointCheck()
    {
        Debug.Log("Checking checkpoints");
        if(clubPosition >= 1 && diamondPosition >= 1 && heartPosition >= 1 && spadePosition >= 1 && !checkpoint1Claimed)
        {
            checkpoint1Claimed = true;
            RpcCheckPointFlip(Checkpoint1);
        }
        if(clubPosition >= 2 && diamondPosition >= 2 && heartPosition >= 2 && spadePosition >= 2 && !checkpoint2Claimed)
        {
            checkpoint2Claimed = true;
            RpcCheckPointFlip(Checkpoint2);
        }
        if(clubPosition >= 3 && diamondPosition >= 3 && heartPosition >= 3 && spadePosition >= 3 && !checkpoint3Claimed)
        {
            checkpoint3Claimed = true;
            RpcCheckPointFlip(Checkpoint3);
        }
        if(clubPosition >= 4 && diamondPosition >= 4 && heartPosition >= 4 && spadePosition >= 4 && !checkpoint4Claimed)
        {
            checkpoint4Claimed = true;
            RpcCheckPointFlip(Checkpoint4);
        }
        if(clubPosition >= 5 && diamondPosition >= 5 && heartPosition >= 5 && spadePosition >= 5 && !checkpoint5Claimed)
        {
            checkpoint5Claimed = true;
            RpcCheckPointFlip(Checkpoint5);
        }                
    }

    /// <summary>
    /// Turning the card face up lets HorseCardRenderer show its face on the next frame. The ace
    /// pushed back is chosen by the checkpoint card's Selectable suit.
    /// </summary>
    [ClientRpc]
    private void RpcCheckPointFlip(GameObject checkpoint)
    {
        Debug.Log("Flipping checkpoint");        
        checkpoint.GetComponent<Selectable>().faceUp = true;
        CheckPointMove(checkpoint.GetComponent<Selectable>().suit);      
    }

    // Moves the correct Ace back by one
    private void CheckPointMove(string checkpointSuit)
    {
        Debug.Log("Moving card after checkpoint");
        if(checkpointSuit == "H")
        {
            heartPosition -= 1;
            AceHearts.GetComponent<MoveAce>().moveAceBackwards();
        }

        if(checkpointSuit == "S")
        {
            spadePosition -= 1;
            AceSpades.GetComponent<MoveAce>().moveAceBackwards();
        }

        if(checkpointSuit == "C")
        {
            clubPosition -= 1;
            AceClubs.GetComponent<MoveAce>().moveAceBackwards();
        }

        if(checkpointSuit == "D")
        {
            diamondPosition -= 1;
            AceDiamonds.GetComponent<MoveAce>().moveAceBackwards();
        }
    }
}
