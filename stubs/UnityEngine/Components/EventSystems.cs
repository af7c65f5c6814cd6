// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (drag threshold, current), the event
// data classes and EventTrigger, whose OnPointerDown runs every PointerDown entry's callback.
// Nothing routes touches here by itself: a test or the example calls OnPointerDown directly.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll,
        UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    public class EventSystem : MonoBehaviour
    {
        private static EventSystem current_;
        public int pixelDragThreshold = 10;

        // The last EventSystem made current, else the first live one found.
        public static EventSystem current
        {
            get
            {
                if (current_ == null) current_ = FindObjectOfType<EventSystem>();
                return current_;
            }
            set { current_ = value; }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerDown && entry.callback != null)
                    entry.callback.Invoke(eventData);
            }
        }
    }
}
