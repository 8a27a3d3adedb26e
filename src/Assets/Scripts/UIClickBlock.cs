using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickBlock : MonoBehaviour
{
    //STOP THE SCRIPT FROM BEING ABLE TO UNDERSTAND THERE IS A WINDOW OBJECT BEING SHOWN
    public bool IsPointerOverUIObject() {

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
}
