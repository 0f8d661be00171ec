// Stands in for Java.Lang.RuntimeException (Mono.Android): the Java exception type, a .NET exception here.
namespace Java.Lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }
}
