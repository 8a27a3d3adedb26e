/*
 * Places a slap button at one of thirteen preset spots and hides it, together with its dimmer,
 * when it is pressed. After hiding them it tells the scene's DragNDrop that the slap is done.
 * GenerateSlapper moves the slapperButton object but changes the anchors on this component's own
 * RectTransform, then shows the button. ShowCanvas turns on only the dimmer, so the two can be
 * shown separately.
 */
using UnityEngine;

public class SlapperButton : MonoBehaviour
{
    [SerializeField]
    private GameObject slapperButton;
    [SerializeField]
    private GameObject slapperDimmer;

    private bool _buttonPressed;
    private int randomPosition;
    private Vector3 _slapButtonPosition;
    private Vector2 _slapButtonAnchor;

    private RectTransform rectTransform;
    DragNDrop dragNDrop;
    void Start()
    {
        // Cached here because GenerateSlapper changes these anchors, so Start must run before
        // GenerateSlapper is called.
        rectTransform = GetComponent<RectTransform>();
    }

    public void OnButtonSlap()
    {
        slapperButton.SetActive(false);
        slapperDimmer.SetActive(false);
        // Looked up on each press rather than cached, and called only after both objects are
        // hidden.
        dragNDrop = FindObjectOfType<DragNDrop>();
        dragNDrop.SlapperCompleted();
    }

    public void GenerateSlapper()
    {
        // The integer overload of Random.Range excludes its upper bound, so this gives 1 to 13,
        // one value per case below, each equally likely.
        randomPosition = Random.Range(1, 14);
        switch (randomPosition)
        {
            case 1:
                _slapButtonPosition = new Vector3(160f, 30f, 0f);
                _slapButtonAnchor = new Vector2(0f, 0f);
                break;
            case 2:
                _slapButtonPosition = new Vector3(160f, -30f, 0f);
                _slapButtonAnchor = new Vector2(0f, 1f);
                break;
            case 3:
                _slapButtonPosition = new Vector3(0f, -30f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 1f);
                break;
            case 4:
                _slapButtonPosition = new Vector3(0f, 30f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 0f);
                break;
            case 5:
                _slapButtonPosition = new Vector3(80f, 0f, 0f);
                _slapButtonAnchor = new Vector2(0f, 0.5f);
                break;
            case 6:
                _slapButtonPosition = new Vector3(-80f, 0f, 0f);
                _slapButtonAnchor = new Vector2(1f, 0.5f);
                break;
            case 7:
                _slapButtonPosition = new Vector3(-80f, 130f, 0f);
                _slapButtonAnchor = new Vector2(1f, 0f);
                break;
            case 8:
                _slapButtonPosition = new Vector3(-80f, -130f, 0f);
                _slapButtonAnchor = new Vector2(1f, 1f);
                break;
            case 9:
                _slapButtonPosition = new Vector3(80f, -130f, 0f);
                _slapButtonAnchor = new Vector2(0f, 1f);
                break;
            case 10:
                _slapButtonPosition = new Vector3(100f, 0f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 0.5f);
                break;
            case 11:
                _slapButtonPosition = new Vector3(-200f, 0f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 0.5f);
                break;
            case 12:
                _slapButtonPosition = new Vector3(-50f, 100f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 0.5f);
                break;
            case 13:
                _slapButtonPosition = new Vector3(-50f, -100f, 0f);
                _slapButtonAnchor = new Vector2(0.5f, 0.5f);
                break;
        }
        slapperButton.transform.localPosition = _slapButtonPosition;
        // Setting min and max to the same point anchors the rect to a single point instead of
        // stretching it between two.
        rectTransform.anchorMin = _slapButtonAnchor;
        rectTransform.anchorMax = _slapButtonAnchor;

        slapperButton.SetActive(true);
    }

    public void ShowCanvas()
    {
        slapperDimmer.SetActive(true);
    }
}
