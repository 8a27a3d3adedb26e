/*
 * Moves a pyramid card toward a discard spot or a pyramid spot over several frames, and passes
 * clicks on the card to the scene's Pyramid. Discard and MoveToPyramid only store a target and set
 * a flag. Update then steps the card toward that target at 25 units per second and clears the flag
 * once it arrives. Discarding is checked first, so while it is underway any pending pyramid move
 * waits.
 */
using UnityEngine;

public class PyramidCardLogic : MonoBehaviour
{
    private Vector3 discardPosition = new Vector3 (-90, 45, 0);
    private Vector3 pyramidPosition = new Vector3 (-90, 45, 0);
    private int position;
    private bool discarding;
    private bool movingToPyramid;
    private Pyramid pyramid;

    void Awake()
    {
        pyramid = FindObjectOfType<Pyramid>();
    }

    public void setPosition(int pos)
    {
        position = pos;
    }

    public int getPosition()
    {
        return position;
    }

    public void OnMouseDown()
    {
        // Only cards whose Selectable is not face up are passed on, together with the slot index
        // stored by setPosition.
        if (!GetComponent<Selectable>().faceUp)
        {
            pyramid.SelectCard(gameObject, position);
        }
    }

    public void Discard(float discardPileHeight)
    {
        // Only z changes, so every discarded card lands at the same x and y, stacked at the given
        // pile height.
        discardPosition = new Vector3(discardPosition.x, discardPosition.y, discardPileHeight);
        discarding = true;
        position = 0;
    }

    public void MoveToPyramid(Vector3 position)
    {
        pyramidPosition = position;
        movingToPyramid = true;
    }

    void Update()
    {
        if (discarding)
        {
            // MoveTowards returns the target itself once it is within one step, so this check ends
            // the move. At 60 fps a step is about 0.42 units.
            if (transform.position != discardPosition)
            {
                float step = 25f * Time.deltaTime; // Adjust speed here

                transform.position = Vector3.MoveTowards(transform.position, discardPosition, step);
            }
            else
            {
                discarding = false;
            }
        }
        else if (movingToPyramid)
        {
            if (transform.position != pyramidPosition)
            {
                float step = 25f * Time.deltaTime; // Adjust speed here

                transform.position = Vector3.MoveTowards(transform.position, pyramidPosition, step);
            }
            else
            {
                movingToPyramid = false;
            }
        }
    }
}
