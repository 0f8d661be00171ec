// Stands in for Java.IO.IOException.
namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException()
        {
        }

        public IOException(string message) : base(message)
        {
        }
    }
}
