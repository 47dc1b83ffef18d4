/*
 * Declares a public exception type that outside code can catch but cannot construct.
 */
using System;

namespace ZennoTec.API.Exceptions
{
    public class CLSApiException : Exception
    {
        /// <summary>
        /// Because every constructor is internal, other assemblies also cannot derive from this
        /// class.
        /// </summary>
        internal CLSApiException() { }
        internal CLSApiException(string message) : base(message) { }
        internal CLSApiException(string message, Exception innerException) : base(message, innerException) { }
    }
}
