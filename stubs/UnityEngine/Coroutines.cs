// Stand-in for Unity's yield instructions (YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation): plain C# run by FrameLoop.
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

    /// <summary>An operation that finishes later: a coroutine yielding it goes on once isDone is true.
    /// A plain one (Resources.UnloadUnusedAssets) is finished at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get { return true; } }
    }
}
