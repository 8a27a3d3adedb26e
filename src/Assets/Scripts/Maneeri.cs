/*
 * Lets the local player click a card sitting in a placeholder to send its name and netId to the
 * server through their own PlayerManager. ManeeriFinished later moves the card to the discard
 * pile. The PlayerManager comes from the local client's network identity and is fetched again on
 * click if missing.
 */
using UnityEngine;
using Mirror;

public class Maneeri : NetworkBehaviour
{
    public bool cardInPlaceholder;
    string cardName;
    PlayerManager playerManager;

    // Start is called before the first frame update
    void Start()
    {
        GameObject client = NetworkClient.connection.identity.gameObject;
        playerManager = client.GetComponent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnMouseDown()
    {
        if (cardInPlaceholder == true)
        {
            if (!playerManager)
            {
                GameObject client = NetworkClient.connection.identity.gameObject;
                playerManager = client.GetComponent<PlayerManager>();
            }
            cardName = gameObject.GetComponent<Selectable>().cardName;
            playerManager.CmdManeeriClicked(cardName, gameObject.GetComponent<NetworkIdentity>().netId);
        }
    }
    
    /// <summary>
    /// The placeholder flag is cleared first, so further clicks on this card send nothing.
    /// </summary>
    public void ManeeriFinished()
    {
        cardInPlaceholder = false;
        gameObject.GetComponent<DragNDrop>().moveToDiscardPile(gameObject);
    }
}
