// Stands in for Java.IO.FileOutputStream: bytes written to a file on the device's storage.
using System.IO;

namespace Java.IO
{
    public class FileOutputStream : Java.Lang.Object
    {
        private readonly FileStream stream;

        public FileOutputStream(string name, bool append) => stream = new FileStream(name, append ? FileMode.Append : FileMode.Create);

        public FileOutputStream(string name) : this(name, false)
        {
        }

        public FileOutputStream(File file) : this(file.Path, false)
        {
        }

        public void Write(byte[] b, int off, int len) => stream.Write(b, off, len);

        public void Write(byte[] b) => stream.Write(b, 0, b.Length);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();
    }
}
