using System.Collections;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

// Shows the server's announcements on the clients, in the announcement popup of the ViewManager
public class Announcements : NetworkBehaviour
{
    private ViewManager viewManager;
    private float announcementTimer = 4f;

    // Announces an event with the flipped card shown
    [Server]
    public void AnnounceCard(uint objectId, string text)
    {
        RpcAnnounceCard(objectId, text);
    }

    [ClientRpc]
    private void RpcAnnounceCard(uint objectId, string text)
    {
        // ShowPopup hides the card display, so it must come before the card is shown.
        ShowPopup(text);
        // The card's object must already be spawned on this client.
        viewManager.cardDisplay.GetComponent<Image>().sprite = NetworkClient.spawned[objectId].GetComponent<updateSprite>().cardFace;
        viewManager.cardDisplay.SetActive(true);
    }

    [Server]
    public void MakeAnnouncement(string type, string text)
    {
        // The type is not passed on to the clients.
        RpcMakeAnnouncement(text);
    }

    [ClientRpc]
    private void RpcMakeAnnouncement(string text)
    {
        ShowPopup(text);
    }

    // Lets any client make an announcement for all
    [Command(requiresAuthority = false)]
    public void CmdMakeAnnouncement(string type, string text)
    {
        MakeAnnouncement(type, text);
    }

    [TargetRpc]
    public void TargetAnnouncement(NetworkConnection target, string text, bool showBustButton)
    {
        ShowPopup(text);

        if (showBustButton)
        {
            viewManager.ShowBustButton();
        }
        else
        {
            viewManager.HideBustButton();
        }
    }

    // The announcement closes itself after the announcement time
    [TargetRpc]
    public void TargetedAnnouncementWithTimer(NetworkConnection target, string text)
    {
        ShowPopup(text);
        // ShowPopup has stopped any earlier timer, so only the newest announcement closes itself.
        StartCoroutine(EndAnnouncementAfterTimer());
    }

    private IEnumerator EndAnnouncementAfterTimer()
    {
        yield return new WaitForSeconds(announcementTimer);
        viewManager.EndAnnouncement();
    }

    // Shows the text in the popup, only a card's announcement shows the card
    private void ShowPopup(string text)
    {
        // The `!` test also catches a destroyed ViewManager, which is then looked up again.
        if (!viewManager)
        {
            viewManager = FindObjectOfType<ViewManager>();
        }

        // A newer announcement is not closed by an earlier one's timer
        StopAllCoroutines();
        viewManager.cardDisplay.SetActive(false);
        viewManager.ShowAnnouncement("popup", text);
    }
}
