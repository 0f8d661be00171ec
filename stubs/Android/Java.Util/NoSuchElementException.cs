// Stands in for Java.Util.NoSuchElementException.
namespace Java.Util
{
    public class NoSuchElementException : Java.Lang.RuntimeException
    {
        public NoSuchElementException()
        {
        }

        public NoSuchElementException(string message) : base(message)
        {
        }
    }
}
