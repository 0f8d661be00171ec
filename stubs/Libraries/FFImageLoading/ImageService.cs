// Stands in for FFImageLoading: ImageService.Instance.LoadUrl(...).Into(imageView) downloads the image over
// HTTP on the thread pool and sets it on the view (on the UI queue) as a drawable naming its URL; retries,
// placeholders and the error callback work as configured. ImageViewAsync is an ImageView.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        private static readonly HttpClient Http = new HttpClient();

        public static ImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration ?? new Configuration();

        public TaskParameter LoadUrl(string url) => new TaskParameter(url);

        public Task InvalidateCacheAsync(Cache.CacheType cacheType) => Task.CompletedTask;

        internal static async Task<bool> Fetch(string url)
        {
            using (var response = await Http.GetAsync(url))
                return response.IsSuccessStatusCode;
        }
    }

    public static class TaskParameterLoader
    {
        /// <summary>Loads the image into the view: the error placeholder (or nothing) when every try fails.</summary>
        public static void Into(TaskParameter parameters, ImageView imageView)
        {
            if (parameters.LoadingPlaceholderPath != null)
                imageView.SetImageDrawable(new Drawable { ResourceName = parameters.LoadingPlaceholderPath });
            Task.Run(async () =>
            {
                Exception last = null;
                for (int attempt = 0; attempt <= parameters.RetryCount; attempt++)
                {
                    try
                    {
                        if (await ImageService.Fetch(parameters.Path))
                        {
                            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => imageView.SetImageDrawable(new Drawable { ResourceName = parameters.Path }));
                            return;
                        }
                        last = new HttpRequestException("Image not found: " + parameters.Path);
                    }
                    catch (Exception ex)
                    {
                        last = ex;
                    }
                    await Task.Delay(parameters.RetryDelayInMs);
                }
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                {
                    if (parameters.ErrorPlaceholderPath != null)
                        imageView.SetImageDrawable(new Drawable { ResourceName = parameters.ErrorPlaceholderPath });
                    parameters.OnError?.Invoke(last);
                });
            });
        }
    }
}

namespace FFImageLoading.Work
{
    public enum ImageSource
    {
        Filepath = 0,
        Url = 1,
        ApplicationBundle = 2,
        CompiledResource = 3,
        Stream = 4,
    }

    public class TaskParameter
    {
        internal TaskParameter(string path) => Path = path;

        public string Path { get; }
        internal int RetryCount { get; private set; }
        internal int RetryDelayInMs { get; private set; }
        internal string LoadingPlaceholderPath { get; private set; }
        internal string ErrorPlaceholderPath { get; private set; }
        internal Action<Exception> OnError { get; private set; }

        public TaskParameter Retry(int retryCount = 0, int millisecondDelay = 0)
        {
            RetryCount = retryCount;
            RetryDelayInMs = millisecondDelay;
            return this;
        }

        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath)
        {
            LoadingPlaceholderPath = path;
            return this;
        }

        public TaskParameter ErrorPlaceholder(string path, ImageSource source = ImageSource.Filepath)
        {
            ErrorPlaceholderPath = path;
            return this;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            OnError = action;
            return this;
        }

        public void Into(Android.Widget.ImageView imageView) => TaskParameterLoader.Into(this, imageView);
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public int SchedulerMaxParallelTasks { get; set; } = 4;
        public bool VerboseLogging { get; set; }
        public int HttpReadTimeout { get; set; } = 15;
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory = 0,
        Disk = 1,
        All = 2,
        None = 3,
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Context context) : base(context)
        {
        }

        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
