// Stand-in for Unity's yield instructions (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation): plain C# run by FrameLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal object m_Wait;          // what the routine yielded last
        internal float m_ResumeTime;     // for WaitForSeconds
        internal int m_YieldFrame;       // frame of the last yield
        internal Coroutine m_Parent;     // a coroutine waiting for this one
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>An operation that finishes later; the frame loop raises completed once isDone turns true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        internal bool m_Raised;
        Action<AsyncOperation> m_Completed;

        public AsyncOperation() { FrameLoop.Track(this); }
        /// <summary>Stand-in only: an operation that is already finished (or finished by calling SetDone).</summary>
        protected internal AsyncOperation(bool done) : this() { m_Done = done; }

        public virtual bool isDone { get { return m_Done; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        /// <summary>Stand-in only: marks a plain operation finished.</summary>
        protected void SetDone() { m_Done = true; }

        /// <summary>Raised on the main thread once isDone is true; subscribing after that calls back at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (m_Raised) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void RaiseCompleted()
        {
            m_Raised = true;
            var c = m_Completed; m_Completed = null;
            c?.Invoke(this);
        }
    }
}
