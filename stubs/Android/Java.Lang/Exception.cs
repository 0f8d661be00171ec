// Stands in for Java.Lang.Exception (Mono.Android): the Java exception type, a .NET exception here.
namespace Java.Lang
{
    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}
