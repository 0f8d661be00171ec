// Stands in for Android.OS.Looper and the UI thread's message queue. The main looper belongs to the thread
// that the host makes the UI thread (Looper.PrepareMainLooper); work posted to it waits in a queue, ordered by
// due time, until the host pumps it (Looper.MainLooper.Pump...). The UI thread also gets a
// SynchronizationContext that posts to the queue, so awaits that start there come back there, as on a phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        private static Looper mainLooper;
        private readonly List<(long Due, long Seq, Handler Handler, Action Action, object Token)> queue =
            new List<(long, long, Handler, Action, object)>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long sequence;

        private Looper(Thread thread)
        {
            Thread = thread;
        }

        public Thread Thread { get; }

        /// <summary>The UI thread's looper; made for the first thread that asks when the host made none.</summary>
        public static Looper MainLooper
        {
            get
            {
                if (mainLooper == null)
                    PrepareMainLooper();
                return mainLooper;
            }
        }

        public static Looper MyLooper() => mainLooper != null && mainLooper.Thread == Thread.CurrentThread ? mainLooper : null;

        /// <summary>Makes the calling thread the UI thread (it keeps its looper and queue when it already is).</summary>
        public static void PrepareMainLooper()
        {
            if (mainLooper != null && mainLooper.IsCurrentThread)
                return;
            mainLooper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(mainLooper));
        }

        public static void Prepare()
        {
        }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        internal long Now => clock.ElapsedMilliseconds;

        internal void Enqueue(Handler handler, Action action, long delayMillis, object token = null)
        {
            lock (queue)
            {
                queue.Add((Now + Math.Max(0, delayMillis), sequence++, handler, action, token));
                Monitor.PulseAll(queue);
            }
        }

        internal void Remove(Handler handler, Func<Action, object, bool> match)
        {
            lock (queue)
                queue.RemoveAll(m => m.Handler == handler && match(m.Action, m.Token));
        }

        internal bool Has(Handler handler, object token)
        {
            lock (queue)
                return queue.Exists(m => m.Handler == handler && Equals(m.Token, token));
        }

        /// <summary>Milliseconds until the next message is due; -1 when the queue is empty.</summary>
        public long NextDueIn
        {
            get
            {
                lock (queue)
                {
                    if (queue.Count == 0)
                        return -1;
                    long due = long.MaxValue;
                    foreach (var m in queue)
                        due = Math.Min(due, m.Due);
                    return Math.Max(0, due - Now);
                }
            }
        }

        /// <summary>Runs one due message on the calling (UI) thread; false when none is due.</summary>
        public bool RunOne()
        {
            Action action;
            lock (queue)
            {
                int best = -1;
                var now = Now;
                for (int i = 0; i < queue.Count; i++)
                {
                    if (queue[i].Due <= now && (best < 0 || queue[i].Due < queue[best].Due
                                                || queue[i].Due == queue[best].Due && queue[i].Seq < queue[best].Seq))
                        best = i;
                }
                if (best < 0)
                    return false;
                action = queue[best].Action;
                queue.RemoveAt(best);
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                UnhandledException?.Invoke(ex);
                if (UnhandledException == null)
                    throw;
            }
            return true;
        }

        /// <summary>A message's exception goes here when set (the host reports it) instead of ending the pump.</summary>
        public static Action<Exception> UnhandledException { get; set; }

        /// <summary>
        /// Runs messages until nothing has been due for quietMillis (work on other threads may post more meanwhile)
        /// or maxMillis have passed. Returns the number of messages run.
        /// </summary>
        public int Pump(int quietMillis = 100, int maxMillis = 10000)
        {
            var count = 0;
            var start = Now;
            var lastWork = Now;
            while (Now - start < maxMillis)
            {
                if (RunOne())
                {
                    count++;
                    lastWork = Now;
                    continue;
                }
                if (Now - lastWork >= quietMillis)
                {
                    var next = NextDueIn;
                    if (next < 0 || next > quietMillis)
                        break;
                }
                WaitForWork(10);
            }
            return count;
        }

        /// <summary>Runs every message due within the next millis milliseconds, waiting for their time.</summary>
        public int PumpFor(int millis)
        {
            var count = 0;
            var end = Now + millis;
            while (Now < end)
            {
                if (RunOne())
                    count++;
                else
                    WaitForWork((int)Math.Min(10, Math.Max(1, end - Now)));
            }
            return count;
        }

        private void WaitForWork(int millis)
        {
            lock (queue)
                Monitor.Wait(queue, millis);
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            private readonly Looper looper;

            public UiSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(null, () => d(state), 0);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Enqueue(null, () =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, 0);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
