// Stand-in for UnityEngine's script base class and coroutine types (MonoBehaviour, Coroutine, WaitForSeconds, WaitForEndOfFrame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awakened;
        internal bool m_EnabledState;   // OnEnable has run and OnDisable has not run since
        internal bool m_Started;
        internal bool m_Queued;         // waiting for the end of a Build

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Runtime.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Runtime.StartCoroutine(this, (IEnumerator)Runtime.Call(this, m, null), methodName);
        }

        /// <summary>Stops every coroutine this behaviour started by that name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Runtime.s_Coroutines)
                if (c.m_Owner == this && c.m_MethodName == methodName) c.m_Stopped = true;
        }

        /// <summary>Stops the coroutine running that very enumerator (a fresh one stops nothing).</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Runtime.s_Coroutines)
                if (c.m_Owner == this && c.m_Routine == routine) c.m_Stopped = true;
        }

        public void StopAllCoroutines() { Runtime.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }

        /// <summary>Calls stack: a second InvokeRepeating adds a second schedule.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Runtime.s_Invokes.RemoveAll(i => i.m_Target == this && i.m_Method.Name == methodName); }
    }

    /// <summary>What StartCoroutine returns; yielding it waits until that coroutine ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Stopped, m_Finished;
        internal int m_ResumeFrame;         // not before this frame
        internal double m_ResumeTime;       // WaitForSeconds: not before this Time.time
        internal bool m_EndOfFrame;         // WaitForEndOfFrame
        internal WWW m_Www;                 // waiting for a download
        internal Coroutine m_WaitingOn;     // waiting for a nested coroutine
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
