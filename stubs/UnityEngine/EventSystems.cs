// Stand-in for UnityEngine.EventSystems (EventTrigger and its event data; there is no event system, the host selects objects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        Select
    }

    public class BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.Select;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        /// <summary>Host-facing: the object was selected; runs the Select entries.</summary>
        public void OnSelect(BaseEventData eventData)
        {
            if (m_Delegates == null) return;
            foreach (Entry entry in m_Delegates.ToArray())
                if (entry.eventID == EventTriggerType.Select) entry.callback?.Invoke(eventData);
        }
    }
}
