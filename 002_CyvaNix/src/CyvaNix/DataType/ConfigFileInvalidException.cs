/*
 * An application exception that carries a caller-supplied message and can be constructed only
 * within this assembly.
 */
using System;
namespace CyvaNix.DataType
{
    class ConfigFileInvalidException : ApplicationException
    {
        internal ConfigFileInvalidException(string message)
            : base(message)
        {
        }
    }
}
