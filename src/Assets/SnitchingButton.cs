/*
 * Opens a snitching window together with a king-rules window, and hides the basic rules and the
 * king-rules close button while it is open. Closing hides only the two windows.
 */
using UnityEngine;

public class SnitchingButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _kingRulesWindow;
    [SerializeField]
    private GameObject _snitchingWindow;
    [SerializeField]
    private GameObject _closeKingRulesButton;
    [SerializeField]
    private GameObject _basicRulesWindow;

    private bool _buttonIsHeld = false;
    private Vector3 _clickedButtonPos;
    private bool snitchWindowReady = false;

    public void OpenSnitchWindow()
    {
        // The window is built from the lobby's player list only on the first open. Later opens
        // skip this setup call.
        if (!snitchWindowReady)
        {
            var players = FindObjectOfType<UILobby>().getPlayerList();
            FindObjectOfType<ViewManager>().SetupSnitchingWindow(players);
            snitchWindowReady = true;
        }
        _snitchingWindow.SetActive(true);
        _kingRulesWindow.SetActive(true);
        _basicRulesWindow.SetActive(false);
        _closeKingRulesButton.SetActive(false);
    }

    public void CloseSnitchWindow()
    {
        _snitchingWindow.SetActive(false);
        _kingRulesWindow.SetActive(false);
    }

    void Update()
    {
        if (_buttonIsHeld && !Input.GetMouseButton(0))
        {
            _clickedButtonPos = new Vector3(_clickedButtonPos.x, 15f, _clickedButtonPos.z);
            _buttonIsHeld = false;
        }
    }
}
