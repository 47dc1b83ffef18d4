/*
 * Builds Wikidata entity URLs and looks up an entity id from a page title through the
 * wbgetentities API. The base URL is read from the WIKIDATA_URL environment variable when the
 * class is first used, and the public site is the fallback.
 */
using System;
using System.Threading.Tasks;
using LannoTia.Tools;
using Newtonsoft.Json.Linq;
using BelveVex.Tools;

namespace QuizGenerator02.Tools
{
    /// <summary>
    /// Wiki data.
    /// </summary>
    class WikiDataTools
    {
        static readonly string URL = Environment.GetEnvironmentVariable("WIKIDATA_URL") ?? "https://www.wikidata.org";

        /// <summary>
        /// Url for Json.
        /// </summary>
        public static string JsonById(string id)
        {
            return $"{URL}/wiki/Special:EntityData/{id}.json";
        }

        /// <summary>
        /// Id By name.
        /// </summary>
        public async static Task<string> IdByName(string name, Language lang)
        {
            return await IdByName(name, lang.ShortString);
        }

		/// <summary>
		/// Id By name.
		/// </summary>
		public async static Task<string> IdByName(string name, string lang)
        {
            // A null language falls back to the app's main language; the site parameter is that
            // code followed by wiki, and a null name is sent as an empty title.
            if (lang == null)
            {
                lang = Config.MainLanguage.ShortString;
            }

            string request = $"{URL}/w/api.php?action=wbgetentities&format=json&sites={lang}wiki&titles={Uri.EscapeDataString(name ?? "")}";
            string jsonResult = await HttpTool.getStringFromUrl(request);
            Log.Trace($"request:{request}; result: {jsonResult}");
            // Parse throws on a response that is not a JSON object, and that exception reaches the
            // caller.
            var rawJson = JObject.Parse(jsonResult);
            var entities = rawJson.SelectToken("entities");
            if (entities != null)
            {
                // Returns only the first key under entities, or null when the response has no
                // entities object.
                foreach (var entity in (JObject)entities)
                {
                    return entity.Key;
                }
            }
            return null;
        }
	}
}
