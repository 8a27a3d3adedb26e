using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component only holds the name and order fields.
/// </summary>
public class Player : MonoBehaviour
{
    public string playerName = "Keke";
    public int playerOrder;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
