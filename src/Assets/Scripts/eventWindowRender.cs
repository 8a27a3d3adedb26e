/*
 * Writes a prompt into the first Text under the SelectPlayerWindow object. Start must run first to
 * find that Text.
 */
using UnityEngine;
using UnityEngine.UI;


public class eventWindowRender : MonoBehaviour
{
    private string header;
    private Text HeaderText;

    void Start()
    {
        HeaderText = GameObject.Find("SelectPlayerWindow").GetComponentInChildren<Text>();
    }

    public void updateText(string eventType, int amount)
    {
        // Any other event type rewrites the previous header unchanged.
        if (eventType == "GiveDrinks")
        {
            header = "Give " + amount.ToString() + " drinks to a player.";
        }

        HeaderText.text = header;

    }

}
