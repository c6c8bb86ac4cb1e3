// Part of the stand-in for the Xamarin.Forms Android platform: the UI thread, one loop that runs
// what the app posts to it, with its SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace QualaRex.Host
{
    public sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();
        readonly Thread thread;
        long lastWork = Environment.TickCount64;
        // The host's own calls (reading the screen) don't count as the app's work.
        static readonly object InvokeMarker = new();

        // Exceptions that reached the loop (an async void handler that threw, for example).
        public readonly List<Exception> Errors = new();

        public UiLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == thread;

        public bool Idle(int quietMilliseconds) => queue.Count == 0 && Environment.TickCount64 - lastWork >= quietMilliseconds;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    lock (Errors)
                        Errors.Add(e);
                    Console.Error.WriteLine("app error: " + e);
                }
                if (state != InvokeMarker)
                    lastWork = Environment.TickCount64;
            }
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        // Runs on the UI thread and waits for the result; an exception comes back to the caller.
        public T Invoke<T>(Func<T> func)
        {
            if (IsUiThread)
                return func();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            queue.Add((_ =>
            {
                try { result = func(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, InvokeMarker));
            done.Wait();
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(error);
            return result;
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}
