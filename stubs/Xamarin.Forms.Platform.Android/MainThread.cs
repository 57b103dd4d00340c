// Stand-in for Android's main looper, as the Xamarin.Forms Android platform uses it: one thread runs posted work,
// timers (on the phone's clock, which the phone can move forward) and animation ticks; async code continues on it
// through its SynchronizationContext. The phone starts it and watches it to know when the app has settled.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainThread
    {
        static readonly object gate = new object();
        static readonly Queue<Action> work = new Queue<Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static TimeSpan offset;
        static Action tick;
        static Thread thread;
        static bool busy;
        static TimeSpan lastWork;

        // Phone hook: an exception that escaped the app's work on the main thread.
        public static event Action<Exception> UnhandledException;

        // Run when the queue has drained; true when it did something (the platform's page updates).
        internal static Func<bool> AfterWork;

        public static bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        // The phone's clock: real time since the start plus the time that `wait` skipped.
        public static TimeSpan Now
        {
            get
            {
                lock (gate)
                    return clock.Elapsed + offset;
            }
        }

        // Phone hook: no work queued or running and no timer due.
        public static bool IsIdle
        {
            get
            {
                lock (gate)
                    return work.Count == 0 && !busy && !timers.Any(t => t.Due <= clock.Elapsed + offset);
            }
        }

        // Phone hook: real time since work other than an animation tick last ran.
        public static TimeSpan SinceLastWork
        {
            get
            {
                lock (gate)
                    return clock.Elapsed - lastWork;
            }
        }

        // Phone hook: when the next timer is due, on the phone's clock.
        public static TimeSpan? NextTimerDue
        {
            get
            {
                lock (gate)
                    return timers.Count == 0 ? null : timers.Min(t => t.Due);
            }
        }

        public static void Start()
        {
            lock (gate)
            {
                if (thread != null)
                    return;
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        public static void Post(Action action)
        {
            lock (gate)
            {
                work.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Due = clock.Elapsed + offset + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        // Phone hook: moves the phone's clock forward to the given time (timers due by then run).
        public static void AdvanceTo(TimeSpan time)
        {
            lock (gate)
            {
                var now = clock.Elapsed + offset;
                if (time > now)
                    offset += time - now;
                Monitor.PulseAll(gate);
            }
        }

        internal static void PostTick(Action action)
        {
            lock (gate)
            {
                if (tick != null)
                    return;
                tick = action;
                Monitor.PulseAll(gate);
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            while (true)
            {
                Action next = null;
                var isTick = false;
                lock (gate)
                {
                    while (next == null)
                    {
                        var now = clock.Elapsed + offset;
                        var due = timers.OrderBy(t => t.Due).FirstOrDefault();
                        if (work.Count > 0)
                        {
                            next = work.Dequeue();
                        }
                        else if (due != null && due.Due <= now)
                        {
                            timers.Remove(due);
                            next = () => RunTimer(due);
                        }
                        else if (tick != null)
                        {
                            next = tick;
                            tick = null;
                            isTick = true;
                        }
                        else
                        {
                            var wait = due == null ? Timeout.Infinite : (int)Math.Min(Math.Ceiling((due.Due - now).TotalMilliseconds), int.MaxValue);
                            Monitor.Wait(gate, wait);
                        }
                    }
                    busy = !isTick;
                }
                var worked = !isTick;
                Run(next);
                bool drained;
                lock (gate)
                    drained = work.Count == 0;
                if (drained && AfterWork != null)
                    worked |= Run(AfterWork);
                lock (gate)
                {
                    busy = false;
                    if (worked)
                        lastWork = clock.Elapsed;
                }
            }
        }

        static void Run(Action action)
        {
            Run(() =>
            {
                action();
                return true;
            });
        }

        static bool Run(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                UnhandledException?.Invoke(e);
                return true;
            }
        }

        static void RunTimer(Timer timer)
        {
            if (timer.Callback())
                StartTimer(timer.Interval, timer.Callback);
        }

        class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainThread.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
