/*
 * Starts a session as host or client through the assigned NetworkManager. Start restores the last
 * name from PlayerPrefs and destroys a lobby left over from an earlier session. Host and Join
 * refuse an empty name, save it, lock the inputs and start networking; SetIP sets the address that
 * Join connects to.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class UIStartMenu : MonoBehaviour
{
    [SerializeField] private InputField nameInput;
    [SerializeField] private InputField joinMatchInput;
    [SerializeField] private Button joinButton;
    [SerializeField] private Button hostButton;
    [SerializeField] private GameObject nameAlert;

    public NetworkManager networkManager;

    private UILobby[] oldLobby;
    public void Start()
    {
        nameInput.text = PlayerPrefs.GetString("PlayerName");
        // dumb code, but if we navigate back to main menu, we have to destroy old lobby instance.
        oldLobby = Resources.FindObjectsOfTypeAll<UILobby>();
        if (oldLobby.Length > 0)
        {
            Destroy(oldLobby[0].gameObject);
        }
    }

    public void Host()
    {
        if (nameInput.text.Length < 1)
        {
            ShowNameAlert();
            return;
        }
        PlayerPrefs.SetString("PlayerName", nameInput.text);
        joinMatchInput.interactable = false;
        joinButton.interactable = false;
        hostButton.interactable = false;
        networkManager.StartHost();
    }

    public void SetIP(string ip)
    {
        networkManager.networkAddress = ip;
    }

    public void Join()
    {
        if (nameInput.text.Length < 1)
        {
            ShowNameAlert();
            return;
        }
        joinMatchInput.interactable = false;
        joinButton.interactable = false;
        hostButton.interactable = false;
        PlayerPrefs.SetString("PlayerName", nameInput.text);
        networkManager.StartClient();
    }

    public void ShowNameAlert()
    {
        nameAlert.SetActive(true);
    }
    public void CloseNameAlert()
    {
        nameAlert.SetActive(false);
    }
}
