using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using ICSharpCode.SharpZipLib.Zip;
using Interface;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class DecompressTests
    {
        // prices.txt ("prices 1\n") and ranks.txt ("ranks 2\n"), packed by 7z (LZMA).
        private const string SevenZipBase64 =
            "N3q8ryccAAROy2aTfAAAAAAAAAAgAAAAAAAAAFstjPcAOByJValJ4yCwoxpPCpV+RynxY2+wgAAAgTMHrg/Pbu6MB8hDgIOBW/+sd2U/BaYBghtu7CWmabQnP+az7JIfXEFlBI0wmhHae6AsBwy5oHELljH/RiA5WdCzsc8hj9QQqsPQ4I6MlImw/h7KyQkT0vk+qc9EHUOPAAAAFwYXAQllAAcLAQABIwMBAQVdABAAAAx+CgEytT63AAA=";

        [Fact]
        public void UnZipAsyncExtractsAZipAndA7zWithItsEvents() => UiThread.Run(async () =>
        {
            var work = Path.Combine(Path.GetTempPath(), "unzip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            var zipFile = Path.Combine(work, "data1.zip");
            using (var zip = new ZipOutputStream(File.Create(zipFile)))
            {
                zip.PutNextEntry(new ZipEntry("db/items.txt"));
                var bytes = System.Text.Encoding.ASCII.GetBytes("item 1\n");
                zip.Write(bytes, 0, bytes.Length);
            }

            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.LoadBalance = false;
            var (ok, message, progress) = await Unzip(zipFile);

            Assert.True(ok, message);
            Assert.NotEmpty(progress);
            Assert.Equal("item 1\n", File.ReadAllText(Path.Combine(StaticHolder.DataPath, "db", "items.txt")));

            // The UK load-balance download is a 7-zip archive; it goes through the 7-zip extractor.
            var sevenZipFile = Path.Combine(work, "data2.zip");
            File.WriteAllBytes(sevenZipFile, Convert.FromBase64String(SevenZipBase64));
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedKingdom;
            PreferenceClass.LoadBalance = true;
            (ok, message, progress) = await Unzip(sevenZipFile);

            Assert.True(ok, message);
            Assert.Contains(100, progress);
            Assert.Equal("prices 1\n", File.ReadAllText(Path.Combine(StaticHolder.DataPath, "prices.txt")));
            Assert.Equal("ranks 2\n", File.ReadAllText(Path.Combine(StaticHolder.DataPath, "ranks.txt")));
            Assert.Equal(0, PreferenceClass.SevenZipUncompressFail);

            PreferenceClass.LoadBalance = false;
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            Directory.Delete(work, true);
        });

        private static async Task<(bool, string, List<int>)> Unzip(string file)
        {
            var decompress = new Decompress(new[] { file });
            var progress = new List<int>();
            bool? ok = null;
            string message = null;
            var onUiThread = false;
            decompress.EvtProgressChanges += (percent, _) => progress.Add(percent);
            decompress.EvtUnzipFinished += (success, msg) => { ok = success; message = msg; onUiThread = Looper.MainLooper.IsCurrentThread; };
            await decompress.UnZipAsync();
            Assert.NotNull(ok);
            Assert.True(onUiThread);
            return (ok.Value, message, progress);
        }
    }
}
