using UnityEngine;
using UnityEngine.UI;


public class eventWindowRender : MonoBehaviour
{
    private string header;
    private string HeaderText;

    void Start()
    {
        HeaderText = GameObject.Find("SelectPlayerWindow").GetComponentInChildren<Text>().text;
    }

    public void updateText(string eventType, int amount)
    {
        if (eventType == "GiveDrinks")
        {
            header = "Give " + amount.ToString() + " drinks to a player.";
        }

        HeaderText = header;

    }

}
