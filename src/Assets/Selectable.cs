/*
 * Holds a card's facing and pile state plus network-synced suit, name and value strings. Cards
 * with one of the listed tags split cardName into a one-character suit and the remaining value.
 */
using Mirror;
using UnityEngine;

public class Selectable : NetworkBehaviour
{
    public bool faceUp;
    public bool inDeckPile = true;
    public bool inDiscardPile;
    [SyncVar] public string suit;
    [SyncVar] public string cardName;
    [SyncVar] public string valueString;

    private void Start()
    {
        if (CompareTag("Card") || CompareTag("RaceCard") || CompareTag("PyramidCard"))
        {
            suit = cardName[0].ToString();
            valueString = cardName.Remove(0, 1);
        }
    }

    private void Update()
    {
        
    }
}
