/*
 * An API exception that carries an APIError code alongside the message, so a caller can report
 * which error occurred.
 */
using System;

namespace ZenneNia.API
{
    public class APIException : Exception
    {
        public APIError ErrorCode { get; private set; }

        public APIException(APIError errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public APIException(APIError errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
