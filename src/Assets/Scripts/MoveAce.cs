/*
 * Animates one race ace between fixed x positions, one slot at a time, keeping its y and z.
 * moveAceForwards and moveAceBackwards only change raceStep and raise a flag. Update then moves
 * the ace at speed units per second, snaps it onto the target, and precomputes the neighbouring
 * targets from steps. After each forward arrival it asks HorseRace to check the checkpoints.
 * ResetAce puts the ace back at step 0.
 */
using UnityEngine;

public class MoveAce : MonoBehaviour
{
    private bool _isMovingForwards = false;
    private bool _isMovingBackwards = false;
    private Vector3 _nextPosition;
    private Vector3 _prevPosition;
    private int raceStep;
    private float speed = 10f;

    /// <summary>
    /// Indexed by raceStep: index 0 is the start and index 6 the finish, each 2.5 units apart.
    /// </summary>
    private float[] steps = { -92.9f, -90.4f, -87.9f, -85.4f, -82.9f, -80.4f, -77.9f }; // -77.9f is the finish line at the end of race

    // Start is called before the first frame update
    void Start()
    {
        // Assumes the ace begins on step 0, so the first forward target is steps[1].
        _nextPosition = new Vector3(-90.4f, transform.position.y, transform.position.z);
        _prevPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }
    
    public void moveAceForwards()
    {
        // raceStep is capped at 6; forward calls at the finish are ignored.
        if(raceStep < 6)
        {
            Debug.Log(name + " step: " + raceStep);
            raceStep += 1;
            Debug.Log(name + " step after increment: " + raceStep);
            _isMovingForwards = true;
            Debug.Log(name + " step after starting update loop: " + raceStep);
        }
    }

    public void moveAceBackwards()
    {
        if(raceStep > 0)
        {
            raceStep -= 1;
            _isMovingBackwards = true;
        }        
    }

    public void ResetAce()
    {
        raceStep = 0;
        _isMovingForwards = false;
        _isMovingBackwards = false;
        this.transform.position = new Vector3(-92.9f, transform.position.y, transform.position.z);
        _nextPosition = new Vector3(-90.4f, transform.position.y, transform.position.z);
        _prevPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (_isMovingForwards == true)
        {
            // At 60 fps this moves about 0.167 units per frame, so one 2.5-unit step takes about
            // 15 frames.
            float step = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, _nextPosition, step);
            if (Vector3.Distance(transform.position, _nextPosition) < 0.001f)
            {
                _isMovingForwards = false;
                transform.position = _nextPosition;
                Debug.Log("moved " + this.gameObject.name + " forwards to step " + raceStep);
                Debug.Log(_prevPosition);
                // After arriving at step r, the previous target becomes steps[r−1] and the next
                // becomes steps[r+1]. At r = 2 that gives −90.4 and −85.4. At r = 6 the next
                // target is left alone, since steps has no index 7.
                _prevPosition = new Vector3(steps[raceStep - 1], _prevPosition.y, _prevPosition.z);
                if (raceStep < 6)
                {
                    _nextPosition = new Vector3(steps[raceStep + 1], _nextPosition.y, _nextPosition.z);
                }
                // Runs CheckPointCheck on whichever instance this ace animates, after each forward
                // arrival.
                FindObjectOfType<HorseRace>().CheckPointCheck();
            }
        }

        if(_isMovingBackwards == true)
        {
            float step = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, _prevPosition, step);
            if (Vector3.Distance(transform.position, _prevPosition) < 0.001f)
            {
                _isMovingBackwards = false;
                transform.position = _prevPosition;
                Debug.Log("moved " + this.gameObject.name + " backwards to step " + raceStep);
                // After stepping back to r, the targets move to steps[r−1] (skipped at r = 0) and
                // steps[r+1]. At r = 1 that gives −92.9 and −87.9.
                if (raceStep > 0)
                {
                    _prevPosition = new Vector3(steps[raceStep - 1], _prevPosition.y, _prevPosition.z);
                }                
                _nextPosition = new Vector3(steps[raceStep + 1], _nextPosition.y, _nextPosition.z);
            }
        }
    }
}
