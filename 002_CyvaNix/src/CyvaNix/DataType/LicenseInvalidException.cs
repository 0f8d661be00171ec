/*
 * An application exception raised without a custom message, through the parameterless base
 * constructor.
 */
using System;
namespace CyvaNix.DataType
{
    class LicenseInvalidException : ApplicationException
    {
        public LicenseInvalidException()
            : base()
        {
        }
    }

}
