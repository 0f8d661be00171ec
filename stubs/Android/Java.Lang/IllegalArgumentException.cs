// Stands in for Java.Lang.IllegalArgumentException (Mono.Android): the Java exception type, a .NET exception here.
namespace Java.Lang
{
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
