/*
 * Loads and saves translation entries as XML. ReadXmlTranslations turns each key element under
 * each translations element into a Translation, taking the language from the key or else from its
 * parent. WriteXmlTranslations first reads the file already on disk through ReadXmlTranslations
 * and merges it into the new list by key and language. It then rewrites the file and edits
 * TranslatorLibrary.csproj so that the file is listed as an embedded resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace RennoTra
{

    /// <summary>
    /// One text for one key in one language; Key and Language together identify it, and the text
    /// itself takes no part in equality.
    /// </summary>
    public class Translation
    {
        public string Key { get; set; }
        public string LangTranslation { get; set; }
        public string Language { get; set; }
        public bool Generated { get; set; }
        public string Info { get; set; }

        public Translation(string key, string langTranslation, string language, bool generated, string info = null)
        {
            this.Key = key;
            this.LangTranslation = langTranslation;
            this.Language = language;
            this.Generated = generated;
            this.Info = info;
        }


        /// <summary>
        /// Example: key Start, language de, text Los and no Info give Start (de) = 'Los'; a
        /// non-null Info is appended after a space.
        /// </summary>
        public override string ToString()
        {
            return this.Key + " (" + this.Language + ") = '" + this.LangTranslation + "'" + (this.Info == null ? "" : " " + this.Info);
        }

        /// <summary>
        /// Entries are equal when type, Key and Language match, whatever their text, Generated or
        /// Info; the merge's List.Contains relies on this. A null argument throws instead of
        /// returning false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj.GetType() == this.GetType() && this.Key == ((Translation)obj).Key && this.Language == ((Translation) obj).Language;
        }

    }

    public class XmlTranslation
    {
        /// <summary>
        /// A supplied doc is used as is and inputFile is then ignored; otherwise the document is
        /// loaded from inputFile.
        /// </summary>
        public static List<Translation> ReadXmlTranslations(string inputFile = null, XDocument doc = null)
        {
            // Any failure, such as a missing file, a key without a name attribute or an unparsable
            // gen value, yields null rather than a partial list.
            try
            {
                List<Translation> output = new List<Translation>();
                if (doc == null) { doc = XDocument.Load(inputFile); }

                foreach (XElement translations in doc.Descendants("translations"))
                {
                    string defaultLang = translations.Attribute("lang") == null ? null : translations.Attribute("lang").Value;
                    Console.WriteLine("lang: " + defaultLang);
                    foreach (XElement t in translations.Descendants("key"))
                    {
                        // The key's own lang attribute wins over the parent's, which may itself be
                        // null.
                        string lang = t.Attribute("lang") == null ? defaultLang : t.Attribute("lang").Value;
                        string key = t.Attribute("name").Value;
                        // bool.Parse accepts True or False in any letter case, the form the writer
                        // produces; other text throws and the whole read returns null.
                        bool generated = t.Attribute("gen") == null ? false : bool.Parse(t.Attribute("gen").Value);
                        string value = t.Value;
                        string info = t.Attribute("info") == null ? null : t.Attribute("info").Value;
                        output.Add(new Translation(key, value, lang, generated, info));
                    }
                }
                return output;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Merges output with the file already on disk for outLang, writes the result back and adds
        /// the file to the project as an embedded resource if it is not listed yet. The list passed
        /// in is changed in place. Returns false, writing nothing, when the file on disk can't be
        /// read.
        /// </summary>
        public static bool WriteXmlTranslations(List<Translation> output, string outLang=null, string path=null)
        {
            // Replaces only the last match: Source a</x>b</x> with Find </x> and Replace ! gives
            // a</x>b!; without a match Source comes back unchanged.
            string ReplaceLastOccurrence(string Source, string Find, string Replace)
            {
                int place = Source.LastIndexOf(Find);
                if (place == -1)
                {
                    return Source;
                }
                return Source.Remove(place, Find.Length).Insert(place, Replace);
            }

            // Without a path the location is resolved against the current working directory.
            path = path ?? Path.GetFullPath(@"..\..\..\..\TranslateLibrary");

            // A null outLang gives translation_.xml, because concatenating null adds nothing.
            string resFileName = "translation_" + outLang + ".xml";
            string fileName = Path.Combine(path, "TranslationResource", resFileName);
            if (File.Exists(fileName))
            {
                // A file that cannot be read is left as it is, and nothing is written.
                List<Translation> inputOld = XmlTranslation.ReadXmlTranslations(inputFile: fileName);
                if (inputOld != null)
                {
                    foreach(Translation t in inputOld)
                    {
                        if (output.Contains(t))
                        {
                            // Contains does not give a position, so all of output is scanned, and
                            // every duplicate equal to t takes the old values.
                            foreach(Translation output_t in output)
                            {
                                // Only hand-edited old entries win: their text, Info and flag
                                // replace the new entry with the same key and language. Generated
                                // old entries give way to the fresh output.
                                if (output_t.Equals(t) && !t.Generated)
                                {
                                    output_t.LangTranslation = t.LangTranslation;
                                    output_t.Info = t.Info;
                                    output_t.Generated = t.Generated;
                                }
                            }
                        }
                        else
                        {
                            // An old entry that has no counterpart in the new output is kept only
                            // when it is not generated.
                            if(!t.Generated)
                            {
                                output.Add(t);
                            }
                        }
                    }
                }
                else
                    return false;
            }

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };
            // Creating the writer overwrites the file with the merged list.
            XmlWriter writer = XmlWriter.Create(fileName, xmlWriterSettings);
            //Write first element
            writer.WriteStartDocument();
            writer.WriteStartElement("dict");
            writer.WriteStartElement("translations");
            if (outLang != null) { writer.WriteAttributeString("lang", outLang); }
            foreach (Translation t in output)
            {
                writer.WriteStartElement("key");
                writer.WriteAttributeString("name", t.Key);
                writer.WriteAttributeString("gen", t.Generated.ToString());
                if (t.Info != null) { writer.WriteAttributeString("info", t.Info); }
                // lang is written per key only where it differs from outLang; on reading, keys
                // without it fall back to the parent's lang, so the language survives the round
                // trip.
                if (t.Language != outLang) { writer.WriteAttributeString("lang", t.Language); }
                writer.WriteString(t.LangTranslation);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();



            path = Path.Combine(path, "TranslatorLibrary.csproj");
            string fileCont = File.ReadAllText(path);
            // This is a plain substring test, so any mention of the file name counts as already
            // listed.
            if (fileCont.Contains(resFileName) == false)
            {
                // The entry goes before the last text made of two spaces and </ItemGroup>; without
                // that text the content stays the same but is still written back.
                fileCont = ReplaceLastOccurrence(fileCont, "  </ItemGroup>", "    <EmbeddedResource Include=\"TranslationResource\\" + resFileName + "\">\n      <CopyToOutputDirectory>Always</CopyToOutputDirectory>\n    </EmbeddedResource>\n  </ItemGroup>");
                File.WriteAllText(path, fileCont);
            }
            return true;

        }
    }
}
