// The phone's view of the app's HTTP traffic: counts the requests in flight through HttpClient's diagnostic events.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    static class HttpWatch
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int inFlight;
        static long lastActivity;
        static IDisposable subscription;

        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        public static TimeSpan SinceLastActivity
        {
            get { return clock.Elapsed - TimeSpan.FromTicks(Interlocked.Read(ref lastActivity)); }
        }

        public static void Start()
        {
            if (subscription == null)
                subscription = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(OnListener));
        }

        static void OnListener(DiagnosticListener listener)
        {
            if (listener.Name != "HttpHandlerDiagnosticListener")
                return;
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent),
                name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        static void OnEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref inFlight);
            Interlocked.Exchange(ref lastActivity, clock.Elapsed.Ticks);
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;

            public Observer(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value)
            {
                onNext(value);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
