using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// The object deactivates itself after about 3 seconds of scaled frame time. Start runs only
    /// once, so re-enabling it later leaves it visible.
    /// </summary>
    float maxTimer = 3f;
    bool timerActive;
    float timer;

    // Start is called before the first frame update
    void Start()
    {
        timerActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(timerActive == true)
        {
            if(timer < maxTimer)
            {
                timer += Time.deltaTime;
            } else
            {
                timerActive = false;
                gameObject.SetActive(false);
            }
        }
        
    }
}
