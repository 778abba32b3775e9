// Stand-in for Android's main thread: one queue of work (Handler/Looper posts, View.Post, lifecycle steps,
// fragment transactions, animation ends) that the host program runs. Not an Android type: the host and tests
// call RunUntilIdle/RunUntil/RunFor; while an item runs, await continues on this loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public static class MainLoop
    {
        private sealed class Item
        {
            public long Due;
            public long Sequence;
            public Action Action;
            public object Owner;
            public object Token;
        }

        private static readonly object Gate = new object();
        private static readonly List<Item> Items = new List<Item>();
        private static readonly AutoResetEvent Signal = new AutoResetEvent(false);
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly MainLoopSynchronizationContext Context = new MainLoopSynchronizationContext();
        private static long s_sequence;
        private static int s_threadId;

        /// <summary>Milliseconds since the loop's clock started (SystemClock.uptimeMillis).</summary>
        public static long UptimeMillis => Clock.ElapsedMilliseconds;

        /// <summary>True on the thread that runs (or last ran) the loop, and anywhere before the loop has run.</summary>
        public static bool IsMainThread
        {
            get
            {
                var id = Volatile.Read(ref s_threadId);
                return id == 0 || id == System.Environment.CurrentManagedThreadId;
            }
        }

        public static SynchronizationContext SynchronizationContext => Context;

        /// <summary>Items queued, due now or later.</summary>
        public static int PendingCount
        {
            get
            {
                lock (Gate)
                {
                    return Items.Count;
                }
            }
        }

        public static void Post(Action action) => Enqueue(action, 0, null, null);

        public static void PostDelayed(Action action, long delayMillis) => Enqueue(action, delayMillis, null, null);

        internal static void Enqueue(Action action, long delayMillis, object owner, object token)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            lock (Gate)
            {
                var item = new Item
                {
                    Due = Clock.ElapsedMilliseconds + Math.Max(0, delayMillis),
                    Sequence = ++s_sequence,
                    Action = action,
                    Owner = owner,
                    Token = token,
                };

                var index = Items.Count;
                while (index > 0 && Items[index - 1].Due > item.Due)
                {
                    index--;
                }

                Items.Insert(index, item);
            }

            Signal.Set();
        }

        /// <summary>Drops queued items of an owner (a Handler), all of them when token is null.</summary>
        internal static void Remove(object owner, object token)
        {
            lock (Gate)
            {
                Items.RemoveAll(i => i.Owner == owner && (token == null || Equals(i.Token, token)));
            }
        }

        /// <summary>Runs every item that is due, including those they post, until none is due. Returns how many ran.</summary>
        public static int RunUntilIdle()
        {
            var count = 0;
            while (RunOne())
            {
                count++;
            }

            return count;
        }

        /// <summary>Runs items as they fall due (waiting for work posted from other threads) until the condition holds
        /// or the time is up. True when the condition held.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = Clock.Elapsed + timeout;
            while (true)
            {
                RunUntilIdle();
                if (condition())
                {
                    return true;
                }

                var left = end - Clock.Elapsed;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }

                Wait(left);
            }
        }

        /// <summary>Runs the loop for a while, items falling due on the way included.</summary>
        public static void RunFor(TimeSpan duration)
        {
            RunUntil(() => false, duration);
        }

        /// <summary>Runs the loop until cancelled, as Looper.loop() does.</summary>
        public static void Run(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                RunUntilIdle();
                Wait(TimeSpan.FromMilliseconds(250));
            }
        }

        private static void Wait(TimeSpan limit)
        {
            long wait;
            lock (Gate)
            {
                wait = Items.Count == 0 ? (long)limit.TotalMilliseconds : Math.Min((long)limit.TotalMilliseconds, Items[0].Due - Clock.ElapsedMilliseconds);
            }

            if (wait > 0)
            {
                Signal.WaitOne(TimeSpan.FromMilliseconds(Math.Min(wait, int.MaxValue)));
            }
        }

        private static bool RunOne()
        {
            Item item;
            lock (Gate)
            {
                if (Items.Count == 0 || Items[0].Due > Clock.ElapsedMilliseconds)
                {
                    return false;
                }

                item = Items[0];
                Items.RemoveAt(0);
            }

            Volatile.Write(ref s_threadId, System.Environment.CurrentManagedThreadId);
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                item.Action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }

            return true;
        }

        private sealed class MainLoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLoop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    MainLoop.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
