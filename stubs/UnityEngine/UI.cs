// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events), pointer input
// (UnityEngine.EventSystems), and the SceneManagement and Rendering namespaces that the scripts
// import. The widgets keep what the game sets on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool preserveAspect;

        // Sizes the widget to its sprite; there is no layout here.
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners added at run time are not serialized, so Instantiate does not copy them.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    // There is one scene, which the host builds; nothing is loaded by name.
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
