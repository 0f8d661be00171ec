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

        public int Remaining() => Bytes.Length - position;

        private int position;

        public ByteBuffer Rewind()
        {
            position = 0;
            return this;
        }

        public int Limit() => Bytes.Length;

        public ByteBuffer Get(byte[] dst)
        {
            System.Array.Copy(Bytes, position, dst, 0, dst.Length);
            position += dst.Length;
            return this;
        }

        public ByteBuffer Get(byte[] dst, int offset, int length)
        {
            if (length > Remaining())
                throw new BufferUnderflowException();
            System.Array.Copy(Bytes, position, dst, offset, length);
            position += length;
            return this;
        }
    }
}
