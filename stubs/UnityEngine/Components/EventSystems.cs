// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (drag threshold, current), the event
// data classes and EventTrigger, whose OnPointerDown runs every PointerDown entry's callback.
// Nothing routes touches here by itself: a test or the example calls OnPointerDown directly.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown }

    public class EventSystem : MonoBehaviour
    {
        private static EventSystem current_;
        public int pixelDragThreshold = 10;

        // The first live one found, kept while it lives.
        public static EventSystem current
        {
            get
            {
                if (current_ == null) current_ = FindObjectOfType<EventSystem>();
                return current_;
            }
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
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerDown)
                    entry.callback.Invoke(eventData);
            }
        }
    }
}
