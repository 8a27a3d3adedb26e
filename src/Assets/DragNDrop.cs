using Mirror;
using UnityEngine;

// Handles the local player's mouse on a table card: flipping it from the deck, dragging it and discarding it
public class DragNDrop : MonoBehaviour
{
    PlayerManager playerManager;

    PlayerManager LocalPlayerManager()
    {
        if (!playerManager)
        {
            GameObject client = NetworkClient.connection.identity.gameObject;
            playerManager = client.GetComponent<PlayerManager>();
        }
        return playerManager;
    }

    // Only a face-down card is flipped, a slapper card's own click is Maneeri's
    public void OnMouseDown()
    {
        if (!GetComponent<Selectable>().faceUp)
        {
            LocalPlayerManager().FlipCard(GetComponent<NetworkIdentity>().netId);
        }
    }

    public void OnMouseDrag()
    {
        if (GetComponent<Selectable>().faceUp)
        {
            Vector3 mousePos = FindObjectOfType<TheLadyScript>().mainCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = transform.position.z;
            LocalPlayerManager().CmdDragCard(GetComponent<NetworkIdentity>().netId, mousePos);
        }
    }

    public void moveToDiscardPile(GameObject card)
    {
        LocalPlayerManager().CmdDiscardCard(card.GetComponent<NetworkIdentity>().netId);
    }

    public void SlapperCompleted()
    {
        LocalPlayerManager().SlapperCompleted();
    }
}
