/*
 * Empties the linked InputField's text when clearInput is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputHelper : MonoBehaviour
{
    public InputField field;

    public void clearInput()
    {
        field.text = "";
    }
}
