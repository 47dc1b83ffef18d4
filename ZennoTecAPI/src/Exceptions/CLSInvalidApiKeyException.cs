/*
 * Raised for a bad-length key or a server-reported invalid key.
 */
namespace ZennoTec.API.Exceptions
{
    public class CLSInvalidApiKeyException : CLSApiException
    {
        internal CLSInvalidApiKeyException()
            : base("API key is invalid.")
        {
        }
    }
}
