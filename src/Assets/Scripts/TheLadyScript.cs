/*
 * Sets up a networked card game scene. On start every client reads the player count from the
 * lobby, caches the discard pile position and switches to the main camera, and only the host is
 * shown the deal button. Dealing runs on the server: it builds a 52-card deck of suit-plus-value
 * strings, shuffles it in place, spawns the cards as a stacked pile across the network and picks a
 * random first player. The turn and player count SyncVars carry that state to clients, and
 * SetNextPlayer moves the turn on in a cycle.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class TheLadyScript : NetworkBehaviour {

    public Sprite[] cardFaces;
    public GameObject cardPrefab;
    [SerializeField]
    private GameObject discardPile;
    public Vector2 discardPilePosition;
    private UILobby lobby;
    public float discardPileStack;
    public static string[] suits = new string[] { "C", "D", "H", "S" };
    public static string[] values = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
    public List<string> deck;
    [SyncVar]
    public int cardsLeftInDeck = 52;
    [SyncVar]
    public int playerAmount;
    [SyncVar]
    public int playerTurn;
    public Camera mainCamera;
    public Camera raceCamera;
    public Camera pyramidCamera;
    // Start is called before the first frame update
    void Start()
    {
        lobby = FindObjectOfType<UILobby>();
        // The count is read once at start, so players who join or leave the lobby later are not
        // counted by GetPlayerOrder or SetNextPlayer.
        playerAmount = lobby.playerList.Count;
        discardPilePosition = (Vector2)FindObjectOfType<ViewManager>().DiscardPile.transform.position;
        setCameras();
        if (mainCamera)
        {
            mainCamera.enabled = true;
        }
        if (raceCamera)
        {
            raceCamera.enabled = false;
        }
        if (pyramidCamera)
        {
            pyramidCamera.enabled = false;
        }
        // Only the host continues past this point, so only the host gets the deal button.
        if (!NetworkClient.connection.identity.isServer)
        {
            return;
        }
        FindObjectOfType<ViewManager>().ShowDealCardsButton();
    }

    public Vector2 GetDiscardPilePosition() {
        Vector2 discardPilePositionFinal = discardPilePosition;
        return discardPilePositionFinal;
    }
    public void onDealCardsButtonClicked() {
        if (!isServer) {
            return;
        }
        PlayCards();
    }

    public void setCameras() {
        // Cameras are matched by exact GameObject name. Camera.allCameras lists only enabled
        // cameras, so a camera that is already disabled is not picked up here.
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.gameObject.name == "Main Camera")
            {
                mainCamera = camera;
            }
            else if (camera.gameObject.name == "Race Camera")
            {
                raceCamera = camera;
            } else if (camera.gameObject.name == "PyramidCamera") {
                pyramidCamera = camera;
            }
        }
    }

    //DECK METHODS
    [Server]
    public void PlayCards()
    {
        // The deck must exist and be shuffled before LadyDeal spawns it, and the starting player
        // is picked only after the cards are out.
        deck = GenerateDeck();
        Shuffle(deck);
        LadyDeal();
        cardsLeftInDeck = 52;
        GetPlayerOrder();
    }
    public static List<string> GenerateDeck()
    {
        List<string> newDeck = new List<string>();
        foreach (string suit in suits)
        {
            foreach (string value in values)
            {
                // A card name is the suit letter followed by the value, for example "H10" or "SQ".
                newDeck.Add(suit + value);
            }
        }
        return newDeck;
    }
    private void Shuffle<T> (List<T> list)
    {
        System.Random random = new System.Random();
        int deckSize = list.Count;
        // This is a Fisher–Yates pass. Each step picks an index in [0, deckSize) and swaps it into
        // the last unfixed slot, so with 52 cards the first step swaps random.Next(52) into index
        // 51.
        while (deckSize > 1)
        {
            int random2 = random.Next(deckSize);
            deckSize--;
            T randomCardString = list[random2];
            list[random2] = list[deckSize];
            list[deckSize] = randomCardString;
        }
    }
    [Server]
    void LadyDeal()
    {
        float offset = 0.03f;
        foreach (string i in deck)
        {
            GameObject newCard = Instantiate(cardPrefab, new Vector3(-28.41f, 19.54f, transform.position.z - offset), Quaternion.identity);
            newCard.name = i;

            // Each card sits 0.03 further along negative z than the one before it: the first is at
            // z - 0.03 and the 52nd at z - 1.56, which keeps the pile ordered.
            offset+= 0.03f;
            newCard.GetComponent<Selectable>().inDeckPile = true;
            newCard.GetComponent<Selectable>().cardName = i;
            NetworkServer.Spawn(newCard);
            // Spawning does not carry the GameObject name to clients, so the name is sent
            // separately.
            SetNameClientRpc(newCard, i);
        }
    }
    //used when the cards are spawned in, to make sure they have the correct client side values

    [ClientRpc]
    void SetNameClientRpc(GameObject newCard, string cardName) {
        newCard.name = cardName;
    }

    [Server]
    public void GetPlayerOrder() {
        // The integer Random.Range excludes its maximum, so 4 players give a value from 0 to 3.
        playerTurn = Random.Range(0, playerAmount);
    }

    [Server]
    public void SetNextPlayer() {
        // The turn wraps to 0 after the last player, for example 0→1→2→0 with 3 players.
        if (playerTurn < playerAmount - 1) {
            playerTurn = playerTurn + 1;
        } else {
            playerTurn = 0;
        }
    }
}
