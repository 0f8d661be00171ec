using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;

namespace Tests
{
    /// <summary>
    /// Runs a test's body on a UI thread of its own, as the phone runs the app: the thread's looper is pumped until
    /// the body ends, so what the code posts with RunOnUiThread or a Handler runs there, in order.
    /// </summary>
    public static class UiThread
    {
        public static void Run(Func<Task> body, int timeoutMillis = 60000)
        {
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                Looper.PrepareMainLooper();
                var task = body();
                var clock = Stopwatch.StartNew();
                while (!task.IsCompleted && clock.ElapsedMilliseconds < timeoutMillis)
                    Looper.MainLooper.PumpFor(10);
                Looper.MainLooper.Pump(20, 2000);
                if (!task.IsCompleted)
                    error = ExceptionDispatchInfo.Capture(new TimeoutException("the test's UI work did not end"));
                else if (task.IsFaulted)
                    error = ExceptionDispatchInfo.Capture(task.Exception.InnerException);
            });
            thread.Start();
            thread.Join();
            error?.Throw();
        }
    }
}
