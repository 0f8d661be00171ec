// Stands in for Java.Lang.IRunnable and Java.Lang.Runnable: a piece of work handed to a handler or view.
using System;

namespace Java.Lang
{
    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action action;

        public Runnable()
        {
        }

        public Runnable(Action action)
        {
            this.action = action;
        }

        public virtual void Run() => action?.Invoke();
    }
}
