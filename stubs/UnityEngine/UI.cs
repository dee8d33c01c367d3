// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> calls = new List<UnityAction>();

        public void RemoveAllListeners() { calls.Clear(); }

        // A copied event keeps its listeners; a listener on an object of the copied hierarchy moves to its copy.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (UnityAction a in calls)
                copy.calls.Add(a.Target is Object o && map.TryGetValue(o, out Object m)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, a.Method)
                    : a);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray())
            {
                try { a(); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }

        /// <summary>A click reaches the listeners only on an active, interactable button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any click counts here, while Unity's Button reacts only to the left pointer button.
            if (isActiveAndEnabled && interactable) clicked.Invoke();
        }

        bool isActiveAndEnabled { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperRight = 2 }
}
