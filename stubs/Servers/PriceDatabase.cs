// Stands in for the download mirrors' database files (Data125/{uniqueKey}/WebDownload/{file}): the version-14
// price database built from the catalogue in the layout 002 reads (Config.xml for ConfigManager, key, value,
// FBA, title, market and restricted-list files for SearchModule and DataDecoderV14), its records written with
// 002's own codecs (encoderLib, the fair value/buyback codec). Packed as the regular zip archives that
// Decompress unzips, built once in memory on first use, served with HTTP Range.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using encoderLib;
using Encode_Decode_FairValue_BuyBack_eBaySold;
using Interface;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class PriceDatabase
    {
        /// <summary>The database version built here (ClassGetServerFile asks for "14.0.0.0" or "12.5.0.0").</summary>
        public const string Version = "14.0.0.0";

        /// <summary>The licence archive: this server grants no licence, so it holds no licence file.</summary>
        public const string LicenseArchive = "license.zip";

        /// <summary>The mirrors' file paths, {0} the account's unique key and {1} the file name.</summary>
        public static readonly string[] MirrorPaths = { "/Data125/{0}/WebDownload/{1}", "/Data125b/{0}/WebDownload/{1}" };

        // Used conditions as the value records hold them (2 bits); ConfigManager.ConditionTexts in this order.
        private static readonly string[] Conditions = { "LN", "VG", "G", "A" };
        private static readonly string[] MediaCategories = { "Books", "DVD", "CD", "VHS", "VideoGames" };
        private const int TitleMin = 20, TitleMax = 80, TitleStep = 20, AuthorSize = 20, TitleValSize = 8;

        private static readonly Lazy<Dictionary<string, byte[]>> _archives = new Lazy<Dictionary<string, byte[]>>(BuildArchives);
        private static readonly ConcurrentDictionary<string, long> _cuts = new ConcurrentDictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        private static readonly ConcurrentDictionary<string, bool> _wholeResumes = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The archives by file name: license.zip, media.zip (books, music, video), nonmedia.zip, title.zip.</summary>
        public static IReadOnlyDictionary<string, byte[]> Archives => _archives.Value;

        /// <summary>
        /// The archives a download of these kinds gets (ClassGetServerFile's zipType: 4 books and other media,
        /// 8 non-media, 1 or 16 the title search files), the licence archive aside.
        /// </summary>
        public static IEnumerable<string> ArchivesFor(int zipType)
        {
            if ((zipType & 4) != 0) yield return "media.zip";
            if ((zipType & 8) != 0) yield return "nonmedia.zip";
            if ((zipType & 17) != 0) yield return "title.zip";
        }

        /// <summary>The next transfer of that file from its start is cut after so many bytes (a mirror that drops).</summary>
        public static void CutNextTransfer(string fileName, long afterBytes) => _cuts[fileName] = afterBytes;

        /// <summary>The next range request for that file is answered 206 with the whole file (a mirror that ignores the range).</summary>
        public static void AnswerNextResumeWhole(string fileName) => _wholeResumes[fileName] = true;

        public static void Map(WebApplication app)
        {
            foreach (var path in MirrorPaths)
                app.MapGet(string.Format(path, "{key}", "{file}"), (Delegate)Serve);
        }

        private static IResult Serve(HttpContext ctx, string key, string file)
        {
            if (Catalog.FindUser(Uri.UnescapeDataString(key)) == null || !Archives.TryGetValue(file, out var bytes))
                return Results.NotFound();
            if (!ctx.Request.Headers.ContainsKey("Range") && _cuts.TryRemove(file, out var cut))
                return new CutResult(bytes, cut);
            if (ctx.Request.Headers.ContainsKey("Range") && _wholeResumes.TryRemove(file, out _))
                return new CutResult(bytes, bytes.Length, StatusCodes.Status206PartialContent);
            return Results.File(bytes, "application/zip", file, enableRangeProcessing: true);
        }

        /// <summary>
        /// Announces the whole file, sends its first bytes and, once the client has had time to read them, drops the
        /// connection; with the status given and every byte sent, the client has the whole file under that status.
        /// </summary>
        private sealed class CutResult : IResult
        {
            private readonly byte[] _bytes;
            private readonly long _cut;
            private readonly int _status;

            public CutResult(byte[] bytes, long cut, int status = StatusCodes.Status200OK) => (_bytes, _cut, _status) = (bytes, cut, status);

            public async System.Threading.Tasks.Task ExecuteAsync(HttpContext ctx)
            {
                ctx.Response.StatusCode = _status;
                ctx.Response.ContentType = "application/zip";
                ctx.Response.ContentLength = _bytes.Length;
                await ctx.Response.Body.WriteAsync(_bytes, 0, (int)_cut);
                await ctx.Response.Body.FlushAsync();
                await System.Threading.Tasks.Task.Delay(1000);
                ctx.Abort();
            }
        }

        // ---- building ----

        /// <summary>One barcode's row: its key fields and the item it leads to.</summary>
        private sealed class Row
        {
            public uint Key1, Key2;
            public JsonObject Item;
        }

        private static Dictionary<string, byte[]> BuildArchives()
        {
            var items = Catalog.Items.OfType<JsonObject>().ToList();
            var files = new Dictionary<string, byte[]>();
            var config = new XElement("settings", new XAttribute("fileversion", Version),
                Conditions.Select(c => new XElement("cond", new XAttribute("t", c))),
                new XElement("ftfile", new XAttribute("minsize", TitleMin), new XAttribute("maxsize", TitleMax),
                    new XAttribute("sizeIncrement", TitleStep), new XAttribute("authorsize", AuthorSize), new XAttribute("supsize", AuthorSize + 1),
                    new XAttribute("valsize", TitleValSize), new XAttribute("keyname", "title_t.dat"),
                    new XAttribute("supname", "title_a.dat"), new XAttribute("valname", "title_v.dat")));
            var media = new List<string>();
            var nonMedia = new List<string>();
            // One set of files per category and barcode type: ISBN-10 (type 1) and 12/13-digit codes (type 3).
            foreach (var category in items.GroupBy(i => (string)i["category"]))
            {
                var isMedia = MediaCategories.Contains(category.Key, StringComparer.OrdinalIgnoreCase);
                foreach (var type in new[] { 1, 3 })
                {
                    var rows = category.SelectMany(i => i["barcodes"].AsArray().Select(b => (string)b)
                            .Where(b => type == 1 ? b.Length == 10 : b.Length == 12 || b.Length == 13)
                            .Select(b => NewRow(b, type, i)))
                        .OrderBy(r => r.Key1).ThenBy(r => r.Key2).ToList();
                    if (rows.Count == 0) continue;
                    var name = category.Key.ToLowerInvariant() + (type == 1 ? "_isbn" : "_upc");
                    var written = WriteDataFiles(name, rows, isMedia, files);
                    config.Add(new XElement("file", new XAttribute("keyn", name + ".key"), new XAttribute("valuen", name + ".val"),
                        new XAttribute("cks", 8), new XAttribute("valsi", Encode12UsedAnd3NewOffersClass.Used5AndNew3OffersBytes),
                        new XAttribute("rej", 0), new XAttribute("bctype", type), new XAttribute("catname", category.Key),
                        new XAttribute("catid", (int)MediaTypeOf(category.Key) + 1),
                        new XAttribute("titlen", name + ".tit"), new XAttribute("itsi", 6),
                        new XAttribute("fban", name + ".fba"), new XAttribute("fbasi", isMedia
                            ? Encode12UsedAnd3NewOffersClass.EncodeMediaItemInfo5Used3NewSize : Encode12UsedAnd3NewOffersClass.EncodeNonMediaItemInfo5Used3NewSize),
                        new XAttribute("marketn", name + ".mkt"), new XAttribute("marketsi", 4),
                        new XAttribute("prem", 0), new XAttribute("mediaweight", isMedia ? 1 : 0)));
                    (isMedia ? media : nonMedia).AddRange(written);
                }
            }
            files["Config.xml"] = Encoding.UTF8.GetBytes(config.ToString());
            files["d_list.txt"] = Restricted(items, 12);
            files["d_listib.txt"] = Restricted(items, 10);
            var title = WriteTitleFiles(items, files);
            var common = new[] { "Config.xml", "d_list.txt", "d_listib.txt" };
            return new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase)
            {
                [LicenseArchive] = Zip(files, new string[0]),
                ["media.zip"] = Zip(files, common.Concat(media)),
                ["nonmedia.zip"] = Zip(files, common.Concat(nonMedia)),
                ["title.zip"] = Zip(files, title),
            };
        }

        private static Row NewRow(string barcode, int type, JsonObject item)
        {
            var (key1, key2) = Key(barcode);
            // ISBN-10 rows hold both hashed keys; UPC/EAN rows the first one and the digits after the ninth.
            return new Row { Key1 = key1, Key2 = type == 1 ? key2 : uint.Parse(barcode.Substring(9)), Item = item };
        }

        /// <summary>The key, value, FBA, title and market files of one set, each record at the key's index.</summary>
        private static IEnumerable<string> WriteDataFiles(string name, List<Row> rows, bool isMedia, Dictionary<string, byte[]> files)
        {
            using (var key = new MemoryStream())
            using (var val = new MemoryStream())
            using (var fba = new MemoryStream())
            using (var tit = new MemoryStream())
            using (var mkt = new MemoryStream())
            {
                var keyWriter = new BinaryWriter(key);
                foreach (var row in rows)
                {
                    keyWriter.Write(row.Key1);
                    keyWriter.Write(row.Key2);
                    var (value, info) = Records(row.Item, isMedia);
                    val.Write(value);
                    fba.Write(info);
                    tit.Write(PackTitle((string)row.Item["title"]));
                    mkt.Write(Market(row.Item));
                }
                keyWriter.Flush();
                files[name + ".key"] = key.ToArray();
                files[name + ".val"] = val.ToArray();
                files[name + ".fba"] = fba.ToArray();
                files[name + ".tit"] = tit.ToArray();
                files[name + ".mkt"] = mkt.ToArray();
            }
            return new[] { ".key", ".val", ".fba", ".tit", ".mkt" }.Select(e => name + e);
        }

        private sealed class Offer
        {
            public string Condition;
            public decimal Landed;
            public bool Fba, BuyBox, Amazon;
        }

        /// <summary>The value record (5 used and 3 new offers) and the FBA record, the live service's figures in cents.</summary>
        private static (byte[] Value, byte[] Info) Records(JsonObject item, bool isMedia)
        {
            var offers = item["offers"].AsArray().Select(o => new Offer
            {
                Condition = (string)o["condition"], Landed = (decimal)o["price"] + (decimal)o["shipping"],
                Fba = (bool)o["fba"], BuyBox = (bool)o["buyBox"], Amazon = (bool)o["amazon"],
            }).OrderBy(o => o.Landed).ToList();
            var used = offers.Where(o => o.Condition != "N").ToList();
            var @new = offers.Where(o => o.Condition == "N").ToList();
            int Cents(decimal price) => (int)Math.Round(price * 100);
            var value = new byte[Encode12UsedAnd3NewOffersClass.Used5AndNew3OffersBytes];
            Encode12UsedAnd3NewOffersClass.Encode12UsedAnd4NewOffers(EncodeType.Encode5UsedAnd3New,
                used.Take(5).Select(o => Cents(o.Landed)).ToArray(), @new.Take(3).Select(o => Cents(o.Landed)).ToArray(),
                used.Count, @new.Count, used.Count(o => o.Fba), @new.Count(o => o.Fba),
                used.Take(5).Select(o => (byte)Array.IndexOf(Conditions, o.Condition)).ToArray(), (ulong)item["salesRank"],
                used.Take(5).Select(o => o.Fba).Concat(Enumerable.Repeat(false, 5 - Math.Min(5, used.Count)))
                    .Concat(@new.Take(3).Select(o => o.Fba)).ToArray(),
                new int[0], new byte[0], new bool[0], value, out _, out var lowestUsed, out var lowestNew);

            var fees = item["fees"]?.AsObject() ?? new JsonObject();
            var history = (item["history"]?.AsArray() ?? new JsonArray()).Select(h => (ulong)h["rank"]).ToList();
            var usedBuyBox = used.FirstOrDefault(o => o.BuyBox);
            var newBuyBox = @new.FirstOrDefault(o => o.BuyBox);
            var monthly = (decimal?)fees["monthlyStorage"] ?? 0;
            var info = new byte[isMedia ? Encode12UsedAnd3NewOffersClass.EncodeMediaItemInfo5Used3NewSize
                : Encode12UsedAnd3NewOffersClass.EncodeNonMediaItemInfo5Used3NewSize];
            Encode12UsedAnd3NewOffersClass.EncodeItemInfo5Used3New(isMedia, lowestUsed, lowestNew,
                Cents((decimal?)fees["fbaFee"] ?? 0), Cents(monthly), (int)Math.Round((decimal)item["weight"] * 10), false,
                history.Count == 0 ? 0 : (ulong)history.Average(r => (double)r),
                newBuyBox == null ? 0 : Cents(newBuyBox.Landed), Cents(monthly * 12), newBuyBox?.Amazon ?? false,
                // Days whose rank improved on the day before, over the last 30 (the live service's daily sales).
                history.Take(31).Zip(history.Skip(1), (day, before) => day < before).Count(s => s),
                usedBuyBox == null ? 0 : Cents(usedBuyBox.Landed),
                usedBuyBox == null ? 0 : Array.IndexOf(Conditions, usedBuyBox.Condition), 0, info);
            return (value, info);
        }

        /// <summary>The market record: fair value (average used buy box of the history), best buyback quote, no eBay price.</summary>
        private static byte[] Market(JsonObject item)
        {
            var buyBoxes = (item["history"]?.AsArray() ?? new JsonArray()).Select(h => (decimal)h["usedBuyBox"]).Where(p => p > 0).ToList();
            var best = (item["buyback"]?.AsArray() ?? new JsonArray()).OrderByDescending(q => (decimal)q["price"]).FirstOrDefault();
            return Encode_Decode_FairValue_BuyBack_eBaySold_Class.Encode_FairValue_BuyBack_eBaySold(
                buyBoxes.Count == 0 ? 0 : Math.Round(buyBoxes.Average(), 1), best == null ? 0 : (int)best["vendor"],
                best == null ? 0 : (decimal)best["price"], 0);
        }

        /// <summary>Restricted items' codes as sorted 8-byte numbers: the first 12 digits of UPCs, the first 9 of ISBN-10s.</summary>
        private static byte[] Restricted(List<JsonObject> items, int length)
        {
            var codes = items.Where(i => i["restricted"]?.AsArray().Count > 0)
                .SelectMany(i => i["barcodes"].AsArray().Select(b => (string)b)).Where(b => b.Length == length)
                .Select(b => long.Parse(b.Substring(0, length == 10 ? 9 : 12))).Distinct().OrderBy(c => c);
            return codes.SelectMany(BitConverter.GetBytes).ToArray();
        }

        /// <summary>
        /// Title search files per title width (ConfigManager.TitleFiles): fixed-width titles sorted without regard to
        /// case, an author record (name and year byte) and an 8-byte value record on SearchModule's log scales.
        /// </summary>
        private static IEnumerable<string> WriteTitleFiles(List<JsonObject> items, Dictionary<string, byte[]> files)
        {
            var names = new List<string>();
            for (var size = TitleMin; size < TitleMax; size += TitleStep)
            {
                var fit = items.Where(i => ((string)i["title"]).Length <= size && ((string)i["title"]).Length > size - TitleStep)
                    .Select(i => (Title: ((string)i["title"]).PadRight(size), Item: i))
                    .OrderBy(t => t.Title, StringComparer.CurrentCultureIgnoreCase).ToList();
                var t = new MemoryStream();
                var a = new MemoryStream();
                var v = new MemoryStream();
                foreach (var (text, item) in fit)
                {
                    t.Write(Encoding.ASCII.GetBytes(text));
                    a.Write(new byte[AuthorSize + 1]);
                    var offers = item["offers"].AsArray().Select(o => (Condition: (string)o["condition"], Landed: (decimal)o["price"] + (decimal)o["shipping"]))
                        .OrderBy(o => o.Landed).ToList();
                    var used = offers.Where(o => o.Condition != "N").ToList();
                    var @new = offers.Where(o => o.Condition == "N").ToList();
                    decimal UsedAt(int n) => used.Count > n ? used[n].Landed : 0;
                    var conditions = 0;
                    for (var n = 0; n < 3; n++)
                        conditions = conditions << 2 | (used.Count > n ? Array.IndexOf(Conditions, used[n].Condition) : 0);
                    v.Write(new[]
                    {
                        LogPrice(@new.Count > 0 ? @new[0].Landed : 0), LogPrice(UsedAt(0)), LogRank((ulong)item["salesRank"]),
                        (byte)Math.Min(@new.Count, 255), (byte)Math.Min(used.Count, 255), LogPrice(UsedAt(1)), LogPrice(UsedAt(2)), (byte)conditions,
                    });
                }
                foreach (var (part, stream) in new[] { ("title_t", t), ("title_a", a), ("title_v", v) })
                {
                    var fileName = part + (200 + size) + ".dat";
                    files[fileName] = stream.ToArray();
                    names.Add(fileName);
                }
            }
            return names;
        }

        private static byte LogPrice(decimal price) => (byte)Math.Round(255 * Math.Log10((double)price + 1) / Math.Log10(255));

        private static byte LogRank(ulong rank) => rank == 0 ? (byte)0 : (byte)Math.Round(Math.Log10(rank) * 255 / Math.Log10(2000000));

        private static byte[] Zip(Dictionary<string, byte[]> files, IEnumerable<string> names)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    foreach (var name in names)
                        using (var entry = zip.CreateEntry(name).Open())
                            entry.Write(files[name]);
                return stream.ToArray();
            }
        }

        private static MediaType2 MediaTypeOf(string category) =>
            Enum.GetValues(typeof(MediaType2)).Cast<MediaType2>().FirstOrDefault(m =>
                string.Equals(typeof(MediaType2).GetField(m.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description, category,
                    StringComparison.OrdinalIgnoreCase) || string.Equals(m.ToString(), category, StringComparison.OrdinalIgnoreCase));

        // ---- the data format's barcode keys and packed titles ----

        /// <summary>The two lookup keys of a barcode's first nine digits: a 32-round TEA mix of their djb2/xor hash and value.</summary>
        private static (uint, uint) Key(string barcode)
        {
            var digits = barcode.Substring(0, 9);
            uint[] k = { (uint)Hash(digits.Substring(0, 2)), (uint)Hash(digits.Substring(2, 2)), (uint)Hash(digits.Substring(4, 2)), (uint)Hash(digits.Substring(6, 2)) };
            uint y = (uint)Hash(digits), z = uint.Parse(digits), sum = 0;
            for (var n = 0; n < 32; n++)
            {
                y += (z << 4 ^ z >> 5) + z ^ sum + k[sum & 3];
                sum += 0x9e3779b9;
                z += (y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3];
            }
            return (y, z);
        }

        private static int Hash(string text)
        {
            var hash = 5381;
            foreach (var c in text)
                hash = ((hash << 5) + hash) ^ c;
            return hash;
        }

        private const string TitleAlphabet = " abcdefghijklmnopqrstuvwyxz0123458679!\"#$%&'()*+,-/:;<=>?@[\\]^_|";

        /// <summary>The first eight characters, lower case, 6 bits each in 6 bytes (unknown characters as spaces).</summary>
        private static byte[] PackTitle(string title)
        {
            var bits = 0UL;
            for (var i = 0; i < 8; i++)
            {
                var code = i < title.Length ? TitleAlphabet.IndexOf(char.ToLowerInvariant(title[i])) : 0;
                bits = bits << 6 | (ulong)Math.Max(code, 0);
            }
            return Enumerable.Range(0, 6).Select(i => (byte)(bits >> (40 - 8 * i))).ToArray();
        }
    }
}
