// Stands in for nsoftware.IPWorksZip's Sevenzip component (7-zip extraction), handing the real work to
// SharpCompress. It raises OnBeginFile/OnEndFile per file, OnProgress as bytes are written, and OnError for a
// file that fails (code 1); an error that is not ignored ends the extraction with an IPWorksZipException.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

namespace nsoftware.IPWorksZip
{
    public class Sevenzip : Component
    {
        private readonly List<SevenzipFile> files = new List<SevenzipFile>();
        private volatile bool aborted;
        private bool preserveModifiedTime = true;

        public Sevenzip()
        {
        }

        public Sevenzip(IContainer container) : this()
        {
            container?.Add(this);
        }

        public string RuntimeLicense { get; set; }

        public string ArchiveFile { get; set; }

        public string ExtractToPath { get; set; }

        public IList<SevenzipFile> Files => files;

        public event EventHandler<SevenzipBeginFileEventArgs> OnBeginFile;
        public event EventHandler<SevenzipEndFileEventArgs> OnEndFile;
        public event EventHandler<SevenzipErrorEventArgs> OnError;
        public event EventHandler<SevenzipProgressEventArgs> OnProgress;

        /// <summary>"Name=Value" sets a setting; "Name" reads it. Known: PreserveModifiedTime.</summary>
        public string Config(string configurationString)
        {
            var parts = configurationString.Split(new[] { '=' }, 2);
            var name = parts[0].Trim();
            if (!string.Equals(name, "PreserveModifiedTime", StringComparison.OrdinalIgnoreCase))
                throw new IPWorksZipException(1, "Unknown configuration setting: " + name);
            if (parts.Length == 2)
                preserveModifiedTime = bool.Parse(parts[1].Trim());
            return preserveModifiedTime.ToString();
        }

        /// <summary>Reads the list of files in ArchiveFile into Files.</summary>
        public void Scan()
        {
            files.Clear();
            try
            {
                using (var archive = SevenZipArchive.Open(ArchiveFile))
                {
                    foreach (var entry in archive.Entries.Where(e => !e.IsDirectory))
                        files.Add(new SevenzipFile(entry.Key, entry.Size));
                }
            }
            catch (Exception ex) when (!(ex is IPWorksZipException))
            {
                throw new IPWorksZipException(1, ex.Message);
            }
        }

        public void Abort() => aborted = true;

        public void ExtractAll()
        {
            aborted = false;
            if (files.Count == 0)
                Scan();
            long total = Math.Max(1, files.Sum(f => f.DecompressedSize));
            long done = 0;
            Directory.CreateDirectory(ExtractToPath);
            var root = Path.GetFullPath(ExtractToPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            using (var archive = SevenZipArchive.Open(ArchiveFile))
            using (var reader = archive.ExtractAllEntries())
            {
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.IsDirectory)
                        continue;
                    if (aborted)
                        throw new IPWorksZipException(1, "Extraction aborted");

                    var index = files.FindIndex(f => f.DecompressedName == reader.Entry.Key);
                    OnBeginFile?.Invoke(this, new SevenzipBeginFileEventArgs(index));
                    try
                    {
                        var target = Path.GetFullPath(Path.Combine(root, reader.Entry.Key));
                        if (!target.StartsWith(root, StringComparison.Ordinal))
                            throw new InvalidDataException("Invalid entry path in archive: " + reader.Entry.Key);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (var output = File.Create(target))
                            reader.WriteEntryTo(output);
                        if (preserveModifiedTime && reader.Entry.LastModifiedTime.HasValue)
                            File.SetLastWriteTime(target, reader.Entry.LastModifiedTime.Value);
                    }
                    catch (Exception ex)
                    {
                        var error = new SevenzipErrorEventArgs(index, 1, ex.Message);
                        OnError?.Invoke(this, error);
                        if (!error.Ignore || aborted)
                            throw new IPWorksZipException(error.ErrorCode, ex.Message);
                    }

                    done += reader.Entry.Size;
                    OnEndFile?.Invoke(this, new SevenzipEndFileEventArgs(index));
                    OnProgress?.Invoke(this, new SevenzipProgressEventArgs((int)(done * 100 / total)));
                }
            }
        }
    }

    public class SevenzipFile
    {
        public SevenzipFile(string name, long size)
        {
            DecompressedName = name;
            DecompressedSize = size;
        }

        public string DecompressedName { get; }

        public long DecompressedSize { get; }
    }

    public class SevenzipBeginFileEventArgs : EventArgs
    {
        public SevenzipBeginFileEventArgs(int index) => Index = index;

        public int Index { get; }
    }

    public class SevenzipEndFileEventArgs : EventArgs
    {
        public SevenzipEndFileEventArgs(int index) => Index = index;

        public int Index { get; }
    }

    public class SevenzipProgressEventArgs : EventArgs
    {
        public SevenzipProgressEventArgs(int percentProcessed) => PercentProcessed = percentProcessed;

        public int PercentProcessed { get; }
    }

    public class SevenzipErrorEventArgs : EventArgs
    {
        public SevenzipErrorEventArgs(int index, int errorCode, string description)
        {
            Index = index;
            ErrorCode = errorCode;
            Description = description;
        }

        public int Index { get; }

        public int ErrorCode { get; }

        public string Description { get; }

        public bool Ignore { get; set; }
    }

    public class IPWorksZipException : Exception
    {
        public IPWorksZipException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
