using UnityEngine;
using UnityEngine.UI;

public class playerSelectButton : MonoBehaviour
{
    public string PlayerName;
    public int PlayerId;

    // Start is called before the first frame update
    void Start()
    {
        setPlayer(1, "Robin");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setPlayer(int id, string name)
    {
        
        GetComponentInChildren<Text>().text = name;
    }
}
