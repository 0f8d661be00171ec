// Stands in for Android.Gms.Tasks: a Play-services task over a .NET task; success and failure listeners are
// called on the UI queue when it ends.
using System;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    public class Task : Java.Lang.Object
    {
        private readonly System.Threading.Tasks.Task<Java.Lang.Object> inner;

        public Task(System.Threading.Tasks.Task<Java.Lang.Object> inner) => this.inner = inner;

        public bool IsComplete => inner.IsCompleted;

        public bool IsSuccessful => inner.Status == System.Threading.Tasks.TaskStatus.RanToCompletion;

        public Java.Lang.Object Result => inner.Result;

        public Java.Lang.Exception Exception =>
            inner.Exception == null ? null : new Java.Lang.Exception(inner.Exception.InnerException?.Message, inner.Exception.InnerException);

        private void When(Action action) => inner.ContinueWith(t => Android.OS.Looper.MainLooper.Enqueue(null, action, 0));

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            When(() =>
            {
                if (IsSuccessful)
                    listener.OnSuccess(inner.Result);
            });
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            When(() =>
            {
                if (!IsSuccessful)
                    listener.OnFailure(Exception);
            });
            return this;
        }

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            When(() => listener.OnComplete(this));
            return this;
        }

        public static Task FromResult(Java.Lang.Object result) => new Task(System.Threading.Tasks.Task.FromResult(result));
    }
}
