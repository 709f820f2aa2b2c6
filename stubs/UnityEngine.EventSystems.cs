// Stand-in for UnityEngine.EventSystems: plain state, no pointer input; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed()
        {
            return this == null;
        }
    }

    /// <summary>
    /// current is made on first use, on an object of its own.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        public static EventSystem current
        {
            get
            {
                // Unlike Unity, where current stays null until an EventSystem component is enabled
                // in a scene, this getter makes one on first read.
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }

                return _current;
            }
        }

        public int pixelDragThreshold { get; set; } = 10;
    }

    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerDown
    }

    public class EventTrigger : MonoBehaviour
    {
        private List<Entry> _triggers = new List<Entry>();

        public List<Entry> triggers => _triggers;

        internal override void OnCloned()
        {
            base.OnCloned();
            _triggers = new List<Entry>();
        }

        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
