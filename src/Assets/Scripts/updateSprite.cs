/*
 * Picks a card's face sprite by where its name sits in the generated deck. Each frame it then
 * shows either that face or the back, depending on the Selectable's faceUp flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class updateSprite : MonoBehaviour
{

    public Sprite cardFace;
    public Sprite cardBack;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Selectable selectable;
    TheLadyScript thelady;
    SceneMgr sceneMgr;

    void Start()
    {
        List<string> deck = TheLadyScript.GenerateDeck();
        sceneMgr = FindObjectOfType<SceneMgr>();
        var cardNum = 0;
        // cardNum is the deck position, used as the index into sceneMgr.cardFaces, so both lists
        // must share one order. If no name matches, cardFace keeps its Inspector value.
        foreach (string cardName in deck)
        {
            if (gameObject.GetComponent<Selectable>().cardName == cardName)
            {
                if (!thelady)
                {
                    sceneMgr = FindObjectOfType<SceneMgr>();
                }
                cardFace = sceneMgr.cardFaces[cardNum];
                break;
            }
            cardNum++;
        }

      
        // Replaces any Inspector assignments with this object's own components. Update relies on
        // them, so Start must have run.
        spriteRenderer = GetComponent<SpriteRenderer>();
        selectable = GetComponent<Selectable>();
    }

    // Update is called once per frame
    void Update()
    {
        if (selectable.faceUp == true)
        {
            spriteRenderer.sprite = cardFace;
        }
        else
        {
            spriteRenderer.sprite = cardBack;
        }
    }
}
