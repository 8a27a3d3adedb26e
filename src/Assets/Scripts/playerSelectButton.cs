using UnityEngine;
using UnityEngine.UI;

public class playerSelectButton : MonoBehaviour
{
    public string PlayerName = "Robin";
    public int PlayerId = 1;

    // Start is called before the first frame update
    void Start()
    {
        // Pushes the inspector values through setPlayer so the label matches them.
        setPlayer(PlayerId, PlayerName);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setPlayer(int id, string name)
    {
        PlayerId = id;
        PlayerName = name;
        GetComponentInChildren<Text>().text = name;
    }
}
