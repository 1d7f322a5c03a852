// Stand-in for the Android main looper that Xamarin.Forms runs on: one thread, a queue, and the dialogs waiting for the person.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    // A request to the person (alert, action sheet) that finishes when it is answered.
    class Dialog
    {
        public string Title, Message;
        public string[] Buttons;
        public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>();
    }

    static class Dispatcher
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread mainThread;
        static int running, http;
        static long lastHttp;
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static string Toast;

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            /// <summary>
            /// Called off the main thread, Send only queues the callback and returns at once,
            /// unlike SynchronizationContext.Send, which returns after the callback has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            /// <summary>
            /// The base SynchronizationContext does nothing here. This stub counts pending async
            /// void work, which RunUntilIdle weighs against open dialogs and popups.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref running);
            public override void OperationCompleted() => Interlocked.Decrement(ref running);
        }

        class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, a, b) => true);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref http);
                if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Exchange(ref lastHttp, Environment.TickCount64);
                    Interlocked.Decrement(ref http);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        // Makes the calling thread the main thread.
        public static void Attach()
        {
            if (mainThread == null)
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new Context());
        }

        public static bool IsMainThread => Thread.CurrentThread == mainThread || mainThread == null;

        public static void Run(Action action)
        {
            if (IsMainThread)
                action();
            else
                queue.Add(action);
        }

        public static void Post(Action action)
        {
            queue.Add(action);
        }

        // Runs queued work until nothing is left to do but wait for the person.
        public static void RunUntilIdle(int timeoutMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            var quiet = 0;
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                if (queue.TryTake(out var action, 10))
                {
                    quiet = 0;
                    Execute(action);
                    continue;
                }
                var waiting = Dialogs.Count + PopupCount;
                // an answer's body is still read, and its continuation posted, after the request stops
                if (http > 0 || running > waiting || Environment.TickCount64 - Interlocked.Read(ref lastHttp) < 150)
                {
                    quiet = 0;
                    continue;
                }
                if (++quiet >= 3)
                    return;
            }
        }

        public static int PopupCount;

        static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
            }
        }

        public static Task<string> Ask(string title, string message, params string[] buttons)
        {
            var dialog = new Dialog { Title = title, Message = message, Buttons = buttons };
            Dialogs.Add(dialog);
            return dialog.Answer.Task;
        }

        public static void Answer(Dialog dialog, string button)
        {
            Dialogs.Remove(dialog);
            dialog.Answer.SetResult(button);
        }

        public static void Reset()
        {
            while (queue.TryTake(out _))
            {
            }
            Dialogs.Clear();
            Toast = null;
            PopupCount = 0;
            running = 0;
        }
    }
}
