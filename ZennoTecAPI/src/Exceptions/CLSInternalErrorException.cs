/*
 * Raised when the server reports an internal error.
 */
namespace ZennoTec.API.Exceptions
{
    public class CLSInternalErrorException : CLSApiException
    {
        internal CLSInternalErrorException()
            : base("Internal error")
        {
        }
    }
}
