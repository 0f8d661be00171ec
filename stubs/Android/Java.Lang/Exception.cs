// Stands in for Java.Lang.Exception, Throwable, Error and the runtime exceptions the app catches or throws:
// plain .NET exceptions.
using System;

namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }

        public string LocalizedMessage => Message;

        public virtual void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException()
        {
        }

        public NullPointerException(string message) : base(message)
        {
        }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException()
        {
        }

        public IndexOutOfBoundsException(string message) : base(message)
        {
        }
    }

    public class ArrayIndexOutOfBoundsException : IndexOutOfBoundsException
    {
        public ArrayIndexOutOfBoundsException()
        {
        }

        public ArrayIndexOutOfBoundsException(string message) : base(message)
        {
        }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException()
        {
        }

        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }

    public class IllegalAccessException : ReflectiveOperationException
    {
        public IllegalAccessException()
        {
        }

        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    public class Error : Throwable
    {
        public Error()
        {
        }

        public Error(string message) : base(message)
        {
        }
    }

    public class OutOfMemoryError : Error
    {
        public OutOfMemoryError()
        {
        }

        public OutOfMemoryError(string message) : base(message)
        {
        }
    }
}
