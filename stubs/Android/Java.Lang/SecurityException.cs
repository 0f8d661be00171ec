// Stands in for Java.Lang.SecurityException (Mono.Android): the Java exception type, a .NET exception here.
namespace Java.Lang
{
    public class SecurityException : RuntimeException
    {
        public SecurityException()
        {
        }

        public SecurityException(string message) : base(message)
        {
        }
    }
}
