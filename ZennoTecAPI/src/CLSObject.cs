/*
 * Empty base class that marks the types CLSApiContext may build from response JSON.
 */
namespace ZennoTec.API
{
    public abstract class CLSObject
    {
        protected CLSObject()
        {
        }
    }
}
