using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RennoTra;
using TranslatorLibrary.Translator;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TranslatorLibrary
{
    /// <summary>
    /// The embedded translation files, translation_&lt;lang&gt;.xml in the folder TranslationResource.
    /// </summary>
    public static class TranslationResource
    {
        /// <summary>
        /// Loads the texts of the app language (the value that RSPrefs.CurrentLanguage stores)
        /// into Dic and into the app's resources that the XAML reads. A key the file lacks keeps
        /// its English text.
        /// </summary>
        public static class DicSettings
        {
            static Dictionary<string, string> english;

            public static void Init()
            {
                var props = typeof(Dic).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)).ToList();
                if (english == null)
                    english = props.ToDictionary(p => p.Name, p => (string)p.GetValue(null));

                var texts = new Dictionary<string, string>(english);
                string lang = Preferences.Get("CurrentLanguage", "en");
                using (Stream stream = typeof(DicSettings).Assembly.GetManifestResourceStream("TranslatorLibrary.TranslationResource.translation_" + lang + ".xml"))
                {
                    if (stream != null)
                        foreach (Translation t in XmlTranslation.ReadXmlTranslations(doc: XDocument.Load(stream)) ?? new List<Translation>())
                            if (texts.ContainsKey(t.Key))
                                texts[t.Key] = t.LangTranslation;
                }

                foreach (var p in props)
                {
                    p.SetValue(null, texts[p.Name]);
                    if (Application.Current != null)
                        Application.Current.Resources[p.Name] = texts[p.Name];
                }
            }
        }
    }
}
