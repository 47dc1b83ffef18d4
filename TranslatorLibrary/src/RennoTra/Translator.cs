using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace RennoTra
{
    /// <summary>
    /// Client of the translation web service: one text from one language into another.
    /// </summary>
    public class Translator
    {
        static readonly string URL = Environment.GetEnvironmentVariable("TRANSLATE_API_URL") ?? "https://translation.googleapis.com/language/translate/v2";

        /// <summary>
        /// Returns the translated text; the service's answer holds it under
        /// data.translations[0].translatedText.
        /// </summary>
        public static async Task<string> Translate(string text, string from, string to, string model, string apiKey)
        {
            using (var client = new HttpClient())
            {
                string url = URL + "?q=" + Uri.EscapeDataString(text) + "&source=" + from + "&target=" + to + "&format=text&key=" + Uri.EscapeDataString(apiKey) + (model == null ? "" : "&model=" + model);
                var result = JObject.Parse(await client.GetStringAsync(url));
                return (string)result.SelectToken("data.translations[0].translatedText");
            }
        }
    }
}
