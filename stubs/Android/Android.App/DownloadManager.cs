// Stands in for Android.App.DownloadManager: the system service that downloads a file over HTTP in the
// background. An enqueued request is fetched on the thread pool into its destination under the device's storage;
// its progress and outcome are read through InvokeQuery, and its end is broadcast as DOWNLOAD_COMPLETE with the
// download's id, as the system does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;

namespace Android.App
{
    public enum DownloadStatus
    {
        Pending = 1,
        Running = 2,
        Paused = 4,
        Successful = 8,
        Failed = 16,
    }

    public enum DownloadError
    {
        Unknown = 1000,
        FileError = 1001,
        UnhandledHttpCode = 1002,
        HttpDataError = 1004,
        TooManyRedirects = 1005,
        InsufficientSpace = 1006,
        DeviceNotFound = 1007,
        CannotResume = 1008,
        FileAlreadyExists = 1009,
    }

    [Flags]
    public enum DownloadNetwork
    {
        Mobile = 1,
        Wifi = 2,
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        VisibleNotifyCompleted = 1,
        Hidden = 2,
        VisibleNotifyOnlyCompletion = 3,
    }

    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";
        public const string ColumnId = "_id";
        public const string ColumnStatus = "status";
        public const string ColumnReason = "reason";
        public const string ColumnBytesDownloadedSoFar = "bytes_so_far";
        public const string ColumnTotalSizeBytes = "total_size";
        public const string ColumnLocalUri = "local_uri";

        internal static readonly DownloadManager Instance = new DownloadManager();

        private static readonly HttpClient Http = new HttpClient();
        private readonly Dictionary<long, Job> jobs = new Dictionary<long, Job>();
        private long lastId;

        /// <summary>Starts the download in the background and returns its id.</summary>
        public long Enqueue(Request request)
        {
            var scheme = request.Uri.Scheme;
            if (scheme != "http" && scheme != "https")
                throw new Java.Lang.IllegalArgumentException("Can only download HTTP/HTTPS URIs: " + request.Uri);
            var job = new Job { Request = request, Id = Interlocked.Increment(ref lastId) };
            lock (jobs)
                jobs[job.Id] = job;
            Task.Run(() => Run(job));
            return job.Id;
        }

        /// <summary>Cancels the downloads and deletes their files; returns how many were removed.</summary>
        public int Remove(params long[] ids)
        {
            var removed = 0;
            foreach (var id in ids)
            {
                Job job;
                lock (jobs)
                {
                    if (!jobs.TryGetValue(id, out job))
                        continue;
                    jobs.Remove(id);
                }
                job.Cancel.Cancel();
                removed++;
            }
            return removed;
        }

        /// <summary>One row per download the query names: id, status, reason, bytes so far, total size, local file.</summary>
        public ICursor InvokeQuery(Query query)
        {
            var cursor = new MatrixCursor(new[] { ColumnId, ColumnStatus, ColumnReason, ColumnBytesDownloadedSoFar, ColumnTotalSizeBytes, ColumnLocalUri });
            lock (jobs)
            {
                foreach (var job in jobs.Values.Where(j => query.Ids == null || query.Ids.Contains(j.Id)))
                    cursor.AddRow(new object[] { job.Id, (int)job.Status, job.Reason, job.BytesSoFar, job.TotalSize, "file://" + job.Request.Destination });
            }
            return cursor;
        }

        private async Task Run(Job job)
        {
            job.Status = DownloadStatus.Running;
            try
            {
                using (var response = await Http.GetAsync(job.Request.Uri.ToString(), HttpCompletionOption.ResponseHeadersRead, job.Cancel.Token))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // As on Android, a failed HTTP answer leaves its status code as the reason.
                        Finish(job, DownloadStatus.Failed, (int)response.StatusCode);
                        return;
                    }
                    job.TotalSize = response.Content.Headers.ContentLength ?? -1;
                    Directory.CreateDirectory(Path.GetDirectoryName(job.Request.Destination));
                    using (var input = await response.Content.ReadAsStreamAsync())
                    using (var output = new FileStream(job.Request.Destination, FileMode.Create))
                    {
                        var buffer = new byte[81920];
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length, job.Cancel.Token)) > 0)
                        {
                            await output.WriteAsync(buffer, 0, read, job.Cancel.Token);
                            job.BytesSoFar += read;
                        }
                    }
                }
                Finish(job, DownloadStatus.Successful, 0);
            }
            catch (OperationCanceledException) when (job.Cancel.IsCancellationRequested)
            {
                File.Delete(job.Request.Destination);
            }
            catch (HttpRequestException)
            {
                Finish(job, DownloadStatus.Failed, (int)DownloadError.HttpDataError);
            }
            catch (IOException)
            {
                Finish(job, DownloadStatus.Failed, (int)DownloadError.FileError);
            }
        }

        private static void Finish(Job job, DownloadStatus status, int reason)
        {
            job.Reason = reason;
            job.Status = status;
            Application.Context.SendBroadcast(new Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, job.Id));
        }

        private class Job
        {
            public long Id;
            public Request Request;
            public volatile DownloadStatus Status = DownloadStatus.Pending;
            public int Reason;
            public long BytesSoFar;
            public long TotalSize = -1;
            public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
                Destination = Path.Combine(Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).Path,
                    Path.GetFileName(new System.Uri(uri.ToString()).LocalPath));
            }

            internal Android.Net.Uri Uri { get; }

            internal string Destination { get; private set; }

            public Request SetAllowedNetworkTypes(DownloadNetwork flags) => this;

            public Request SetAllowedOverRoaming(bool allowed) => this;

            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;

            /// <summary>The file goes to the app's external files folder of the given type, at subPath.</summary>
            public Request SetDestinationInExternalFilesDir(Context context, string dirType, string subPath)
            {
                Destination = Path.Combine(context.GetExternalFilesDir(dirType).Path, subPath);
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids { get; private set; }

            public Query SetFilterById(params long[] ids)
            {
                Ids = ids;
                return this;
            }
        }
    }
}
