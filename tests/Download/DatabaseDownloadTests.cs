using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyvaNix.PELNELIN;
using Download;
using Interface;
using Servers;
using Xunit;

namespace Tests.Download
{
    /// <summary>
    /// The price database's download (003) and unpacking (004) against the local download service and mirrors.
    /// The licence server refuses every device, so the download proper is run from just behind that check,
    /// the way DownloadEngine goes on once the check lets it: file list, then the downloader.
    /// </summary>
    [Collection("device")]
    public class DatabaseDownloadTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture _servers;

        public DatabaseDownloadTests(ServerFixture servers)
        {
            _servers = servers;
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.UserID = "seller@example.com";
            PreferenceClass.Password = "secret1";
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.NewDatabaseVersion = true;
            PreferenceClass.BackgroundDownload = false;
        }

        /// <summary>The device is left without a database, searched as it starts (from memory for version 14).</summary>
        public void Dispose()
        {
            Util.DeleteDirectory(StaticHolder.DataPath);
            SearchModule.UseMemoryForSearch = PreferenceClass.NewDatabaseVersion;
        }

        private static Task<T> Within<T>(TaskCompletionSource<T> done, int seconds = 90) =>
            Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(seconds))).ContinueWith(t =>
            {
                Assert.Same(done.Task, t.Result);
                return done.Task.Result;
            });

        [Fact]
        public async Task DownloadFiles_ends_with_the_licence_servers_refusal_and_fetches_nothing()
        {
            Util.DeleteDirectory(StaticHolder.TmpDownloadPath);
            var engine = new DownloadEngine();
            var done = new TaskCompletionSource<(bool, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
            var status = new List<string>();
            engine.EvtDownloadStatus += status.Add;
            engine.EvtDownloadProgress += (current, total, msg, kbps, minutes, seconds) => { };
            engine.EvtDownloadComplete += (ok, text) => done.TrySetResult((ok, text));

            // The device key held is not this device's, so the licence server is asked about the change.
            engine.DownloadFiles(PreferenceClass.UserID, PreferenceClass.Password, "another-device", true, true, true);

            var (success, message) = await Within(done);
            Assert.False(success);
            Assert.Equal(DownloadService.LicenceRefused, message);
            Assert.Empty(status);
            Assert.Empty(Directory.GetFiles(StaticHolder.TmpDownloadPath));
        }

        [Fact]
        public async Task The_archives_download_and_a_cut_transfer_resumes_on_the_next_mirror()
        {
            var names = await DownloadAsync(_servers, cut: "media.zip");

            Assert.Equal(new[] { PriceDatabase.LicenseArchive, "media.zip", "nonmedia.zip", "title.zip" }, names.Files);
            foreach (var file in names.Files)
                Assert.Equal(PriceDatabase.Archives[file], File.ReadAllBytes(Path.Combine(StaticHolder.TmpDownloadPath, file)));
            // media.zip was cut after 1000 bytes on the first mirror; the rest came from the second with a Range request.
            Assert.Contains(names.Status, s => s.StartsWith("Continue to download media.zip"));
            Assert.StartsWith(_servers.BaseUrl + "/Data125b/", PreferenceClass.Lasturl);

            // A mirror that answers the resume with the whole file: the download starts that file again, and it is whole.
            PriceDatabase.AnswerNextResumeWhole("media.zip");
            await DownloadAsync(_servers, cut: "media.zip");
            Assert.Equal(PriceDatabase.Archives["media.zip"], File.ReadAllBytes(Path.Combine(StaticHolder.TmpDownloadPath, "media.zip")));
        }

        [Fact]
        public async Task The_file_list_is_refused_to_a_wrong_password()
        {
            var files = new ClassGetServerFile();
            var done = new TaskCompletionSource<(bool, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
            files.EvtGetServerFileInfo += (ok, output, urls) => done.TrySetResult((ok, output));

            files.GetServerFileInfo(PreferenceClass.UserID, "wrong", "device-1", true);

            var (success, message) = await Within(done);
            Assert.False(success);
            Assert.StartsWith("We can not verify your account.", message);
            Assert.Empty(files.ServerFileNameArray);
        }

        [Fact]
        public async Task Decompress_unpacks_the_downloaded_archives_into_the_data_folder()
        {
            var download = await DownloadAsync(_servers);

            var (ok, message) = await UnpackAsync(download.Files);

            Assert.True(ok, message);
            Assert.True(File.Exists(Path.Combine(StaticHolder.DataPath, "Config.xml")));
            Assert.True(File.Exists(Path.Combine(StaticHolder.DataPath, "books_isbn.key")));
            Assert.True(File.Exists(Path.Combine(StaticHolder.DataPath, "toys_upc.val")));
            Assert.True(File.Exists(Path.Combine(StaticHolder.DataPath, "title_t240.dat")));
            Assert.False(Directory.Exists(StaticHolder.UnZipPath));
        }

        /// <summary>
        /// What DownloadEngine does once the licence check has let it on: the file list from the download service,
        /// for an account whose database subscription the test itself takes for the call, then every archive through
        /// the downloader into the temporary download folder. Both start on a UI thread, as from the app's screen, so
        /// their workers report back there in order.
        /// </summary>
        internal static async Task<(List<string> Files, List<string> Status)> DownloadAsync(ServerFixture servers, string cut = null)
        {
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.Lasturl = string.Empty;
            var serverFile = new ClassGetServerFile();
            DownloadService.Subscribed[PreferenceClass.UserID] = true;
            string[] mirrors;
            try
            {
                mirrors = await OnUiThread<string[]>(listed =>
                {
                    serverFile.EvtGetServerFileInfo += (ok, output, urls) =>
                    {
                        if (ok) listed.TrySetResult(urls);
                        else listed.TrySetException(new Exception(output));
                    };
                    serverFile.GetServerFileInfo(PreferenceClass.UserID, PreferenceClass.Password, "device-1", true);
                });
            }
            finally
            {
                DownloadService.Subscribed.TryRemove(PreferenceClass.UserID, out _);
            }

            var names = serverFile.ServerFileNameArray.Cast<string>().ToList();
            var status = new List<string>();
            var (success, message) = await OnUiThread<(bool, string)>(done =>
            {
                var downloader = new FileDownloader();
                downloader.EvtDownloadStatus += status.Add;
                downloader.EvtDownloadProgress += (current, total, msg, kbps, minutes, seconds) => { };
                downloader.EvtDownloadComplete += (ok, text) => done.TrySetResult((ok, text));
                downloader.SetUrlFile(mirrors, StaticHolder.TmpDownloadPath, names,
                    serverFile.ServerFileSizeArray.Cast<long>(), serverFile.UniqueKey, serverFile.LicenseUrl);
                Util.DeleteDirectory(StaticHolder.TmpDownloadPath);
                Directory.CreateDirectory(StaticHolder.TmpDownloadPath);
                if (cut != null)
                    PriceDatabase.CutNextTransfer(cut, 1000);
                downloader.Download();
            });
            Assert.True(success, message);
            return (names.Select(n => n.Contains("://") ? Path.GetFileName(new Uri(n).LocalPath) : n).ToList(), status);
        }

        /// <summary>
        /// Runs start on a thread of its own whose synchronization context runs what is posted to it in order, one at
        /// a time, as a phone's UI thread does (the stand-in's main looper is left to the app's host).
        /// </summary>
        private static async Task<T> OnUiThread<T>(Action<TaskCompletionSource<T>> start)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (var ui = new OrderedContext())
            {
                ui.Post(_ => start(done), null);
                return await Within(done);
            }
        }

        private sealed class OrderedContext : SynchronizationContext, IDisposable
        {
            private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
                new BlockingCollection<(SendOrPostCallback, object)>();

            public OrderedContext() => new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    callback(state);
            }) { IsBackground = true }.Start();

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public void Dispose() => _queue.CompleteAdding();
        }

        /// <summary>
        /// Decompress over the downloaded archives, as the app unpacks a finished download: from the UI thread, where
        /// its events are reported (the phone's, when the test runs on it, else one of its own).
        /// </summary>
        internal static async Task<(bool, string)> UnpackAsync(IEnumerable<string> files)
        {
            var done = new TaskCompletionSource<(bool, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
            Func<Task> unpack = async () =>
            {
                var decompress = new Decompress(files.Select(f => Path.Combine(StaticHolder.TmpDownloadPath, f)).ToArray());
                decompress.EvtUnzipFinished += (ok, message) => done.TrySetResult((ok, message));
                await decompress.UnZipAsync();
            };
            if (Android.OS.Looper.MyLooper() != null)
                await unpack();
            else
                _ = Task.Run(() => UiThread.Run(unpack));
            return await Within(done);
        }
    }
}
