/*
 * Raised when the server reports that a reference is invalid.
 */
namespace ZennoTec.API.Exceptions
{
    public class CLSInvalidReferenceException : CLSApiException
    {
        internal CLSInvalidReferenceException()
            : base("API reference is invalid.")
        {
        }
    }
}
