/*
 * Handles UI button clicks by toggling windows and sending announcements. The drinking and
 * text-submission handlers hide the current window and then send a named announcement command
 * through the cached Announcements object. The rules buttons switch among the king rules, basic
 * rules and snitching panels by activating and deactivating their serialized objects. A press on
 * the big button is tracked until the mouse button is released, which Update checks each frame.
 */
using UnityEngine;

public class UIButtons : MonoBehaviour
{
    private ViewManager viewManager;
    private Announcements announcements;
    [SerializeField]
    private GameObject _kingRulesWindow;
    [SerializeField]
    private GameObject _snitchingWindow;
    [SerializeField]
    private GameObject _closeKingRulesButton;
    [SerializeField]
    private GameObject _basicRulesWindow;
    private bool _buttonIsHeld;
    private Vector3 _clickedButtonPos;
    // Start is called before the first frame update
    void Start()
    {
        // These lookups happen once at start. If either object is missing from the scene, the
        // handlers that use it throw.
        viewManager = FindObjectOfType<ViewManager>();
        announcements = FindObjectOfType<Announcements>();
    }

    //RESETS THE GAME AND SCENE
    public void ResetScene() {
        updateSprite[] sceneCards;
        sceneCards = FindObjectsOfType<updateSprite>();
        // Every object with an updateSprite component is destroyed before the redeal. PlayCards is
        // marked [Server], so the redeal runs only when this is called on the server.
        foreach (updateSprite cardObject in sceneCards)
        {
            Destroy(cardObject.gameObject);
        }
        FindObjectOfType<TheLadyScript>().PlayCards();
    }

    // DRINKING BUTTONS FUNCTIONS
    public void GiveDrinks() {
        viewManager.HideWindow();
        announcements.CmdMakeAnnouncement("GivenDrink", "Player X drink Y");

    }
    
    // COMPLIMENT OR INSULT BUTTONS FUNCTIONS ------

    public void SubmitText() {
        viewManager.HideWindow();
        announcements.CmdMakeAnnouncement("CategorySelected", "Category");
    }
    public void CloseWindow() {
        viewManager.CloseAnnouncement();
    }

    // KING'S CUP RANDOM RULES WINDOW EXTRA BUTTONS FUNCTIONS -------

    public void OpenKingRules()
    {
        // Opening the king rules also shows its close button and hides the other two panels.
        _kingRulesWindow.SetActive(true);
        _closeKingRulesButton.SetActive(true);
        _basicRulesWindow.SetActive(false);
        _snitchingWindow.SetActive(false);
    }
    public void CloseKingRules()
    {
        _kingRulesWindow.SetActive(false);
    }

    public void OpenBasicRules()
    {
        _basicRulesWindow.SetActive(true);
        _kingRulesWindow.SetActive(false);
        _snitchingWindow.SetActive(false);
    }

    public void OpenSnitchWindow()
    {
        // The snitching panel is shown over the king rules panel with the king close button
        // hidden, so CloseSnitchWindow closes both panels.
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

    public void CloseBasicRules()
    {
        _basicRulesWindow.SetActive(false);
    }

    public void bigButtonClicked()
    {
        // The position comes from the child Text's world position, with y forced to 0 while the
        // button is held.
        _clickedButtonPos = this.gameObject.GetComponentInChildren<UnityEngine.UI.Text>().transform.position;
        _clickedButtonPos = new Vector3(_clickedButtonPos.x, 0, _clickedButtonPos.z);
        _buttonIsHeld = true;
    }

    void Update()
    {
        if (_buttonIsHeld)
        {
            if (!Input.GetMouseButton(0))
            {
                // When the mouse is released, y is set to 15 and the held flag is cleared, which
                // ends tracking.
                _clickedButtonPos = new Vector3(_clickedButtonPos.x, 15, _clickedButtonPos.z);
                _buttonIsHeld = false;
                return;
            }
        }
    }
}
