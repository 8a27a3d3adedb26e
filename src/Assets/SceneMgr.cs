/*
 * Relays the deal-cards button and race starts to the TheLadyScript and HorseRace objects in the
 * scene. It looks either object up again whenever the reference cached in Awake is missing.
 */
using UnityEngine;

public class SceneMgr : MonoBehaviour
{
    TheLadyScript theLady;
    HorseRace race;
    [SerializeField] GameObject dealCardsButton;
    public Sprite[] cardFaces;

    private bool firstRace = true;

    void Awake()
    {
        theLady = FindObjectOfType<TheLadyScript>();
        race = FindObjectOfType<HorseRace>();
    }

    public void onDealCardsButtonClicked()
    {
        if (!theLady) { theLady = FindObjectOfType<TheLadyScript>(); }
        theLady.onDealCardsButtonClicked();
        dealCardsButton.SetActive(false);
    }

    public void StartRaceScene()
    {
        if (!race) { race = FindObjectOfType<HorseRace>(); }
        // The first call sets the race up, and every later call only resets it.
        if (firstRace)
        {
            race.SetupRace();
            firstRace = false;
        }
        else
        {
            race.ResetRace();
        }
        if (!theLady) { theLady = FindObjectOfType<TheLadyScript>(); }
    }
}
