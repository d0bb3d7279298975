/*
 * An exception that carries an ErrorCode, and whose message is that code's ToString text.
 */
using System;

namespace ZenneNia.SimpleWebService
{
    public class SimpleException : Exception
    {
        public ErrorCode ErrorCode { get; private set; }

        public SimpleException(ErrorCode errorCode)
            : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
        }
    }
}
