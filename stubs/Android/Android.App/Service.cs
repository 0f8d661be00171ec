// Stands in for Android.App.Service: a background component the host creates when started (OnCreate,
// OnStartCommand) and destroys when stopped.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context)
        {
        }

        public Application Application => Application.Context as Application;

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, int flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StopSelf() => ActivityHost.StopService(new Intent(this, GetType()));
    }
}
