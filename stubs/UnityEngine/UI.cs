// Stand-in for Unity's UI (UnityEngine.UI, .Events, .EventSystems): the widgets' state and events, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    // Persistent listeners are the editor's wiring: RemoveAllListeners leaves them, as in Unity.
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> persistent = new List<UnityAction>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            List<UnityAction> calls = new List<UnityAction>(persistent);
            calls.AddRange(listeners);
            Engine.Call(() => { foreach (UnityAction call in calls) call(); });
        }

        internal override UnityEventBase Copy() { return new UnityEvent { persistent = new List<UnityAction>(persistent) }; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            List<UnityAction<T0>> calls = new List<UnityAction<T0>>(persistent);
            calls.AddRange(listeners);
            Engine.Call(() => { foreach (UnityAction<T0> call in calls) call(arg0); });
        }

        internal override UnityEventBase Copy() { return new UnityEvent<T0> { persistent = new List<UnityAction<T0>>(persistent) }; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class InputField : MonoBehaviour
    {
        string value = "";
        public bool interactable = true;
        public Text textComponent;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        // The child Text shows what is typed.
        public string text
        {
            get { return value; }
            set
            {
                this.value = value ?? "";
                if (textComponent) textComponent.text = this.value;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    // No pointer is ever over the UI here, and UI raycasts find nothing.
    public class EventSystem
    {
        /// <summary>
        /// Always the same instance here, while Unity's is null when the scene has no EventSystem.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() { return false; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>
        /// The event system argument is not kept, while Unity's PointerEventData stores it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
