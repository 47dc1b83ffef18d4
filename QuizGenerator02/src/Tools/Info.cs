/*
 * Returns a fixed prefix followed by the object's ToString text.
 */
namespace QuizGenerator02.Tools
{
    class Info
    {
        public static string GetPropertyList(object o)
        {
            return "getPropertyList: " +  o.ToString();
        }
    }
}
