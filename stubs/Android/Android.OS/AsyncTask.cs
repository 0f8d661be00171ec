// Stands in for Android.OS.AsyncTask: DoInBackground on the thread pool, OnPreExecute and OnPostExecute on the
// UI queue.
namespace Android.OS
{
    public abstract class AsyncTask : Java.Lang.Object
    {
    }

    public abstract class AsyncTask<TParams, TProgress, TResult> : AsyncTask
    {
        protected virtual void OnPreExecute()
        {
        }

        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPostExecute(TResult result)
        {
        }

        protected virtual void OnProgressUpdate(params TProgress[] values)
        {
        }

        protected void PublishProgress(params TProgress[] values) => Looper.MainLooper.Enqueue(null, () => OnProgressUpdate(values), 0);

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            OnPreExecute();
            System.Threading.Tasks.Task.Run(() =>
            {
                var result = RunInBackground(@params);
                Looper.MainLooper.Enqueue(null, () => OnPostExecute(result), 0);
            });
            return this;
        }
    }
}
