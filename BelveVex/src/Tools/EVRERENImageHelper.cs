/*
 * Declares an empty class with only a default constructor.
 */
namespace BelveVex.Tools
{
    public class EVRERENImageHelper
    {
        public EVRERENImageHelper()
        {
        }
    }
}
