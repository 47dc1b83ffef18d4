/*
 * Caches Value objects by Id in a static dictionary, building them from JSON via getValue or from
 * an id and optional type via GetValue, and formats lists of them for display. clearAllValues
 * replaces the cache with an empty one.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;

namespace QuizGenerator02.Structure
{
    public class Value : WikiElement
    {
        private static Dictionary<string, Value> AllValues = new Dictionary<string, Value>();
        private Value(string id, string type) : base(id, false, type) { }
        private Value(JObject jObject) : base(jObject) { }

        public static void clearAllValues()
        {
            AllValues = new Dictionary<string, Value>();
        }

        public static async Task<Value> getValue(JObject jObject)
        {
            var newValue = new Value(jObject);
            await newValue.initData(jObject);
            try
            {
                // A Value without an Id is returned but not cached, since a dictionary cannot take
                // a null key.
                if (newValue.Id != null && !AllValues.ContainsKey(newValue.Id))
                    AllValues.Add(newValue.Id, newValue);
            }
            catch { }
            return newValue;
        }

        public static async Task<Value> GetValue(string id, string type = null)
        {
            if (AllValues.ContainsKey(id))
            {
                return AllValues[id];
            }
            else
            {
                // The new object is cached before loading, so a failed initData returns null while
                // later calls with that id return the cached instance.
                var newValue = new Value(id, type);
                AllValues.Add(id, newValue);
                return (await newValue.initData()) ? newValue : null;
            }
        }

        public override string ToString()
        {
            return GetLabel(false);
        }

        public static string NiceString(List<Value> values, string separator = "; ", bool description = false)
        {
            StringBuilder result = new StringBuilder();
            bool first = true;
            foreach (Value value in values)
            {
                // The separator goes only between items: two values A and B give "A; B", and an
                // empty list gives an empty string.
                if (first) first = false; else result.Append(separator);
                result.Append(description ? value.Description : value.Label);
            }
            return result.ToString();
        }
    }
}
