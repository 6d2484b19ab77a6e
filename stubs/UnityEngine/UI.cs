// Stand-in engine (not Unity): UI parts, pointer events and UnityEvent, written from Unity's
// documented behaviour. Nothing is drawn; taps come from the host (StandIn.Tap).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Nothing here draws. UnityEvent.Invoke calls a copy of its listener list, so a listener added
    /// during a call runs from the next Invoke on.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction inAction)
        {
            mListeners.Add(inAction);
        }

        public void Invoke()
        {
            foreach (UnityAction action in mListeners.ToArray())
            {
                action();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;

        internal PointerEventData(Vector2 inPosition)
        {
            position = inPosition;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData inEventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData inEventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
