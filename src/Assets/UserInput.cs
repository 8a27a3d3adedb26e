/*
 * Handles clicks on race cards and moves a flipped card to the race discard pile. A click is
 * turned into a world point through the race camera and raycast in 2D. If it hits a "RaceCard"
 * while no card is moving and the pointer is not over UI, the card's net id is sent through the
 * local player's PlayerManager command. RpcFlipRaceStackCard then flips the card on clients and
 * sets cardMoving, which Update uses to move this object to the pile.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mirror;


public class UserInput : NetworkBehaviour
{

    private Vector3 _currentMousePos;
    private bool mouseButtonDown;
    private string _clickedObject;




    [SyncVar]
    private GameObject clickedCard;


    HorseRace race;
    private Vector3 _discardPilePos = new Vector3();


    [SerializeField] GameObject raceDiscardPile;

    bool cardMoving = false;
    float speed = 10f;

    TheLadyScript theLady;

    PlayerManager playerManager;





    //server host
    [ClientRpc]
    public void RpcFlipRaceStackCard(uint objectId)
    {
        ;

        GameObject obj = findGOByNetId(objectId);
        Selectable se = obj.GetComponent<Selectable>();

        // Only a card still in the deck pile is flipped, so a repeated RPC for the same card
        // changes nothing.
        if (se.inDeckPile)
        {
            se.faceUp = true;
            se.inDeckPile = false;
            if (!race)
                race = FindObjectOfType<HorseRace>();
            cardMoving = true;

        }
    }


    private GameObject findGOByNetId(uint objectId)
    {

        var g = NetworkClient.spawned[objectId].gameObject;
        return NetworkClient.spawned[objectId].gameObject;

    }



    private void Awake()
    {

        race = FindObjectOfType<HorseRace>();
        theLady = FindObjectOfType<TheLadyScript>();

        raceDiscardPile = GameObject.Find("RaceDiscardPile");

        // Requires the client connection to already have a player identity when this object wakes.
        NetworkIdentity id = NetworkClient.connection.identity;
        playerManager = id.GetComponent<PlayerManager>();

        _discardPilePos = new Vector3(raceDiscardPile.transform.position.x, raceDiscardPile.transform.position.y, 0f);


    }


    private void OnMouseDown()
    {
        _currentMousePos = GetMousePos();

        RaycastHit2D hit = Physics2D.Raycast(_currentMousePos, Vector2.zero);
        // While cardMoving is set, clicks are ignored until the moving card has landed.
        if (hit && !cardMoving)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            else
            {
                if (hit.collider.CompareTag("RaceCard"))
                {

                    clickedCard = hit.collider.gameObject;

                    playerManager.CmdClickRaceCard(clickedCard.GetComponent<NetworkIdentity>().netId);


                }



            }

        }

    }



    private Vector3 GetMousePos()
    {
        if (!theLady)
        {
            theLady = FindObjectOfType<TheLadyScript>();
        }

        var mousePos = theLady.raceCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = -10;
        return mousePos;
    }

    private void Update()
    {

        if (cardMoving)
        {
            //move card below to baord

            float step = speed * Time.deltaTime; // calculate distance to move



            transform.position = Vector3.MoveTowards(transform.position, _discardPilePos, step);



            // Snaps once within 0.001 units, since MoveTowards may stop just short in floating
            // point.
            if (Vector3.Distance(transform.position, _discardPilePos) < 0.001f)
            {
                // The landed card takes the current discardPileStack as its z. The stack then
                // drops by 0.03, so a stack value of 0 becomes -0.03 and the next card sits nearer
                // the camera at z -10.
                transform.position = new Vector3(_discardPilePos.x, _discardPilePos.y, race.discardPileStack);
                GetComponent<Selectable>().inDiscardPile = true;
                race.discardPileStack = race.discardPileStack - 0.03f;
                _discardPilePos = new Vector3(_discardPilePos.x, _discardPilePos.y, race.discardPileStack);

                cardMoving = false;
            }



        }


    }





}
