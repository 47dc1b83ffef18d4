/*
 * Raised when a reply lacks the expected key or cannot be parsed.
 */
namespace ZennoTec.API.Exceptions
{
    public class CLSInvalidResponseException : CLSApiException
    {
        internal CLSInvalidResponseException()
            : base("Invalid response")
        {
        }
    }
}
