/*
 * A parameterless exception type that adds no message or fields.
 */
using System;

namespace WebApiLib
{
    public class NoDataException : Exception
    {
        public NoDataException()
        {
        }
    }
}
