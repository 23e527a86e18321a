// Stand-in for Unity's coroutines and yield instructions: a coroutine resumes each frame, after its wait is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_Until;
    }

    /// <summary>
    /// This stub has no constructor that takes the predicate, so m_Predicate stays null and
    /// keepWaiting throws NullReferenceException, unlike Unity's WaitUntil(Func&lt;bool&gt;) and
    /// WaitWhile(Func&lt;bool&gt;).
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> m_Predicate;
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> m_Predicate;
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntil;
        int m_LastFrame = -1;
        internal bool m_Done;
        internal IEnumerator Root { get; }
        internal string MethodName { get; set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            Root = routine;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
        }

        bool Ready(EngineLoop.Phase phase)
        {
            switch (m_Wait)
            {
                case null: return phase != EngineLoop.Phase.EndOfFrame;
                case WaitForSeconds _: return Time.time >= m_WaitUntil && phase != EngineLoop.Phase.EndOfFrame;
                case WaitForEndOfFrame _: return phase == EngineLoop.Phase.EndOfFrame;
                case Coroutine c: return c.m_Done && phase != EngineLoop.Phase.EndOfFrame;
                case AsyncOperation op: return op.isDone && phase != EngineLoop.Phase.EndOfFrame;
                default: return phase != EngineLoop.Phase.EndOfFrame;
            }
        }

        internal void Step(EngineLoop.Phase phase)
        {
            if (m_Done) return;
            if (phase != EngineLoop.Phase.Start && (!Ready(phase) || (m_LastFrame == Time.frameCount && !(m_Wait is WaitForEndOfFrame)))) return;
            m_LastFrame = Time.frameCount;
            m_Wait = null;
            while (m_Stack.Count > 0)
            {
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    m_Owner.m_Coroutines.Remove(this);
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                if (current is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
