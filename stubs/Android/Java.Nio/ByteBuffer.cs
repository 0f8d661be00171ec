// Stands in for Java.Nio.ByteBuffer: a wrapper of a byte array.
namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        private ByteBuffer(byte[] bytes) => Bytes = bytes;

        public byte[] Bytes { get; }

        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);

        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);

        public static ByteBuffer AllocateDirect(int capacity) => Allocate(capacity);

        public int Capacity() => Bytes.Length;

        public bool HasArray => true;

        public byte[] ToArray() => Bytes;

        public int Remaining() => Bytes.Length;
    }
}
