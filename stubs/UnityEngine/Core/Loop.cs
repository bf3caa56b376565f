// Stand-in of the Unity engine (UnitySynchronizationContext): async continuations queued and run on the engine's thread at the start of a frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    sealed class Loop : SynchronizationContext
    {
        static readonly Loop s_Context = new Loop();
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> m_Queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int m_Operations;   // async void methods (and WebClient operations) not finished yet
        int m_Ignored;      // operations that outlived a whole wait: not waited for again

        public override void Post(SendOrPostCallback d, object state) => m_Queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref m_Operations);
        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref m_Operations);
            m_Queue.Add((_ => { }, null)); // wakes a Pump waiting for the last operation
        }
        public override SynchronizationContext CreateCopy() => this;

        // Runs host-called engine work with the engine's context installed on the calling thread.
        internal static void Run(Action work)
        {
            var previous = Current;
            SetSynchronizationContext(s_Context);
            try { work(); }
            finally { SetSynchronizationContext(previous); }
        }

        // Runs queued work; while async operations are outstanding, waits for their replies (up to 10 s of real time).
        internal static void Pump()
        {
            var c = s_Context;
            c.m_Ignored = Math.Min(c.m_Ignored, Volatile.Read(ref c.m_Operations));
            var clock = Stopwatch.StartNew();
            while (true)
            {
                while (c.m_Queue.TryTake(out var item)) Execute(item);
                if (Volatile.Read(ref c.m_Operations) <= c.m_Ignored) return;
                var left = TimeSpan.FromSeconds(10) - clock.Elapsed;
                if (left <= TimeSpan.Zero) { c.m_Ignored = Volatile.Read(ref c.m_Operations); return; }
                if (c.m_Queue.TryTake(out var next, left)) Execute(next);
            }
        }

        static void Execute((SendOrPostCallback callback, object state) item)
        {
            try { item.callback(item.state); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Clear()
        {
            while (s_Context.m_Queue.TryTake(out _)) { }
            s_Context.m_Operations = 0;
            s_Context.m_Ignored = 0;
        }
    }
}
