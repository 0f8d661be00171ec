// Stands in for Java.Nio.BufferUnderflowException: a read past a buffer's limit.
namespace Java.Nio
{
    public class BufferUnderflowException : Java.Lang.RuntimeException
    {
        public BufferUnderflowException()
        {
        }
    }
}
