// Stands in for Android.OS.Handler and Message: posts work to a looper's queue (the UI thread's unless
// told otherwise); delays are honoured by the queue.
using System;
using Java.Lang;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        private readonly Action<Message> callback;

        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper ?? Looper.MainLooper;
        }

        public Handler(Action<Message> handler) : this(Looper.MainLooper)
        {
            callback = handler;
        }

        public Handler(Looper looper, Action<Message> handler) : this(looper)
        {
            callback = handler;
        }

        public Looper Looper { get; }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool Post(IRunnable runnable) => PostDelayed(runnable, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Enqueue(this, action, delayMillis, action);
            return true;
        }

        public bool PostDelayed(IRunnable runnable, long delayMillis)
        {
            Looper.Enqueue(this, runnable.Run, delayMillis, runnable);
            return true;
        }

        public void RemoveCallbacks(IRunnable runnable) => Looper.Remove(this, (a, token) => ReferenceEquals(token, runnable));

        public void RemoveCallbacks(Action action) => Looper.Remove(this, (a, token) => Equals(token, action));

        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.Remove(this, (a, t) => token == null || Equals(t, token));

        public void RemoveMessages(int what) => Looper.Remove(this, (a, t) => t is Message m && m.What == what);

        public bool HasMessages(int what)
        {
            var found = false;
            Looper.Remove(this, (a, t) =>
            {
                if (t is Message m && m.What == what)
                    found = true;
                return false;
            });
            return found;
        }

        public Message ObtainMessage(int what) => new Message { What = what, Target = this };

        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { What = what, Obj = obj, Target = this };

        public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);

        public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });

        public bool SendEmptyMessageDelayed(int what, long delayMillis) => SendMessageDelayed(new Message { What = what }, delayMillis);

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            msg.Target = this;
            Looper.Enqueue(this, () => DispatchMessage(msg), delayMillis, msg);
            return true;
        }

        public virtual void DispatchMessage(Message msg)
        {
            if (callback != null)
                callback(msg);
            else
                HandleMessage(msg);
        }

        public virtual void HandleMessage(Message msg)
        {
        }
    }

    public sealed class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Bundle Data { get; set; } = new Bundle();
        public Handler Target { get; set; }

        public static Message Obtain() => new Message();

        public void SendToTarget() => Target.SendMessage(this);
    }
}
