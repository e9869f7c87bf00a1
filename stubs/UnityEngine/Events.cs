// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent listeners stand for calls wired in a scene file: they run first, survive
    /// RemoveAllListeners and are copied by Instantiate. Runtime listeners come from AddListener.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Persistent = new List<Delegate>();
        internal readonly List<Delegate> m_Runtime = new List<Delegate>();

        /// <summary>Runtime listeners only.</summary>
        public void RemoveAllListeners() { m_Runtime.Clear(); }

        internal Delegate[] Listeners()
        {
            Delegate[] all = new Delegate[m_Persistent.Count + m_Runtime.Count];
            m_Persistent.CopyTo(all, 0);
            m_Runtime.CopyTo(all, m_Persistent.Count);
            return all;
        }

        // For Instantiate: the persistent calls only, retargeted when their target is in the cloned tree.
        internal UnityEventBase ClonePersistent(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in m_Persistent)
            {
                object target = d.Target is Object ? remap(d.Target) : d.Target;
                copy.m_Persistent.Add(ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Runtime.Add(call); }

        /// <summary>Host-facing: a call wired in the scene file.</summary>
        public void AddPersistentListener(UnityAction call) { m_Persistent.Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Runtime.Add(call); }

        /// <summary>Host-facing: a call wired in the scene file.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { m_Persistent.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
