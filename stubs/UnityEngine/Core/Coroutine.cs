// Stand-in of the Unity engine (UnityEngine.Coroutine and the yield instructions): plain behaviour for running the game's scripts under .NET.
using System;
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

    /// <summary>
    /// In this stub it derives from YieldInstruction and is sealed, whereas in Unity it is a
    /// CustomYieldInstruction (itself an IEnumerator polled through keepWaiting) that can be
    /// subclassed.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        bool m_Done;
        Phase m_Phase;
        int m_WaitFrame;
        float m_WaitTime;
        bool m_Realtime;
        Coroutine m_WaitFor;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop() { if (m_Done) return; m_Done = true; s_All.Remove(this); }

        internal static void StopWhere(Predicate<Coroutine> match) { foreach (var c in s_All.ToArray()) if (match(c)) c.Stop(); }

        internal static void Resume(Phase phase)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Phase != phase || Time.frameCount < c.m_WaitFrame) continue;
                if ((c.m_Realtime ? Time.unscaledTime : Time.time) + 1e-5f < c.m_WaitTime) continue;
                if (c.m_WaitFor != null && !c.m_WaitFor.m_Done) continue;
                if (Object.IsNull(c.m_Owner) || !c.m_Owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                c.Advance();
            }
        }

        void Advance()
        {
            m_Phase = Phase.Update; m_WaitFrame = 0; m_WaitTime = 0; m_Realtime = false; m_WaitFor = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Stop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    case Coroutine other: m_WaitFor = other; return;
                    case WaitForSeconds w: m_WaitTime = Time.time + w.m_Seconds; break;
                    case WaitForSecondsRealtime r: m_WaitTime = Time.unscaledTime + r.waitTime; m_Realtime = true; break;
                    case WaitForEndOfFrame _: m_Phase = Phase.EndOfFrame; return;
                    case WaitForFixedUpdate _: m_Phase = Phase.Fixed; break;
                }
                m_WaitFrame = Time.frameCount + 1;
                return;
            }
        }

        internal static void Clear() { foreach (var c in s_All) c.m_Done = true; s_All.Clear(); }
    }
}
