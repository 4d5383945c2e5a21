// Stand-in for the Unity engine: UnityEngine.EventSystems' EventTrigger and pointer data. The host
// delivers drags through Engine.Pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        BeginDrag,
        Drag,
        EndDrag
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen pixels, 0,0 bottom left.
        public Vector2 position;
    }

    public class EventTrigger : Behaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public class TriggerEvent
        {
            private Action<BaseEventData> m_Listeners;

            public void AddListener(Action<BaseEventData> listener)
            {
                m_Listeners += listener;
            }

            public void Invoke(BaseEventData data)
            {
                m_Listeners?.Invoke(data);
            }
        }
    }
}
