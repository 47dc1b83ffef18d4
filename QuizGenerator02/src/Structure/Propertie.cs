/*
 * Caches Propertie objects by Id in a static dictionary and counts how often each one is requested
 * by id. Objects come from JSON through getPropertie, or by id through GetPropertie, which loads
 * data on first use. clearAllValues starts a fresh empty cache.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuizGenerator02.Structure
{
    //Property == EIGENSCHAFT!!!!
    public class Propertie : WikiElement
    {
        private static Dictionary<string, Propertie> AllProperties = new Dictionary<string, Propertie>();
        private int uses;
        public int Uses
        {
            get => uses;
            set => uses = value;
        }

        private Propertie(string id) : base(id, false) { }
        private Propertie(JObject jObject) : base(jObject) { }
        public Propertie() {}

        public static void clearAllValues()
        {
            AllProperties = new Dictionary<string, Propertie>();
        }

        /// <summary>
        /// Unlike GetPropertie, this path leaves Uses unchanged and keeps any already cached entry
        /// for the same id.
        /// </summary>
        public static async Task<Propertie> getPropertie(JObject jObject)
        {
            var newPropertie = new Propertie(jObject);
            await newPropertie.initData(jObject);
            if (!AllProperties.ContainsKey(newPropertie.Id))
                AllProperties.Add(newPropertie.Id, newPropertie);
            return newPropertie;
        }

        public static async Task<Propertie> GetPropertie(string id)
        {
            Propertie propertie;
            if (AllProperties.ContainsKey(id))
            {
                propertie = AllProperties[id];
            }
            else
            {
                // The new object is cached before initData runs, so if loading fails this call
                // returns null but a later call with the same id gets this cached instance.
                var newPropertie = new Propertie(id);
                if (!AllProperties.ContainsKey(id))
                    AllProperties.Add(id, newPropertie);
                propertie = (await newPropertie.initData()) ? newPropertie : null;
            }
            // Uses counts every non-null result of an id request, cached or new: three calls for
            // one id that loads leave Uses at 3.
            if (propertie != null)
                propertie.Uses++;
            return propertie;
        }

        public override string ToString()
        {
            return GetLabel(false);
        }
    }
}
