/*
 * Swaps a race card's sprite between face and back. Start matches this card's Selectable name
 * against a fresh GenerateDeck list and takes the cardFaces sprite at the same index. Update then
 * shows the face while the Selectable is face up, and the back otherwise.
 */
using UnityEngine;

public class HorseCardRenderer : MonoBehaviour
{
    public Sprite cardFace;
    public Sprite cardBack;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Selectable selectable; // card selectable

    private HorseRace race;

    private void Start() 
    {
        race = FindObjectOfType<HorseRace>();

        // Find the card face corresponding to this card in HorseRace cardFaces array
        var deck = race.GenerateDeck();
        int i = 0;
        // The index only lines up with cardFaces because GenerateDeck returns the unshuffled
        // suit-then-value order. For example, "D3" is diamonds (suit 1) × 13 + value index 2 = 15.
        foreach (var cardName in deck)
        {
            
            if (GetComponent<Selectable>().cardName == cardName) {
                cardFace = race.cardFaces[i];
                break;
            }
            i++;
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
        selectable = GetComponent<Selectable>();
    }

    void Update()
    {
        if (!selectable || !spriteRenderer)
        {
            selectable = GetComponent<Selectable>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if(selectable.faceUp == true)
        {
            spriteRenderer.sprite = cardFace;
        } else
        {
            spriteRenderer.sprite = cardBack;
        }
    }
}
