/*
 * File helpers for settings and project files; they all share one static lock. Project files are
 * edited as plain text between GENERATESTART and GENERATEEND comment markers for a type, so
 * generated item lines can be added or cleared while the rest of the file stays as it is. Every
 * write goes through OverwriteIfChanges. Dictionaries are saved and loaded as flat XML with one
 * element per key, and EVRERENPropertie stores its settings this way.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace BelveVex.Tools
{
    public class EVRERENFiles
    {
        /// <summary>
        /// A method that calls another while holding this lock does not block itself, because C#
        /// lock is reentrant on the same thread. Examples are DeleteAllOfTypeFromProject calling
        /// OverwriteIfChanges, and CopyDirectory recursing.
        /// </summary>
        static readonly object _locker = new object();


        public static string TYPE_FOLDER { get { return "Folder Include"; } }
        public static string TYPE_EMBRES { get { return "EmbeddedResource Include"; } }


        public static void OverwriteIfChanges(string path, string content)
        {
            lock (_locker)
            {
                // Writes only when the file is missing or its text differs; identical content
                // leaves the file untouched.
                if (!File.Exists(path) || File.ReadAllText(path) != content)
                {
                   File.WriteAllText(path, content);
                }
            }
        }

        public static bool DeleteAllOfTypeFromProject(string projectPath, string type)
        {
            lock (_locker)
            {
                string start = "<!--GENERATESTART " + type + " -->";
                string end = "<!--GENERATEEND " + type + " -->";

                string oldContent = File.ReadAllText(projectPath);
                if (!oldContent.Contains(start) || !oldContent.Contains(end))
                    return false;

                // Keeps everything up to and including the start marker, and everything from the
                // end marker on. Only the lines between are dropped and replaced by two newlines.
                // Markers with the _forever suffix are different strings, so their sections are
                // not touched.
                string pre = oldContent.Substring(0, oldContent.IndexOf(start) + start.Length);
                string post = oldContent.Substring(oldContent.IndexOf(end));

                oldContent = pre + "\n\n" + post;

                OverwriteIfChanges(projectPath, oldContent);
                return true;
            }
        }

        public static bool AddFileToProject(string filename, string projectPath, string type, bool forever = false)
        {
            lock (_locker)
            {
                string start = "<!--GENERATESTART " + type + (forever ? "_forever" : "") + " -->";
                string end = "<!--GENERATEEND " + type + (forever ? "_forever" : "") + " -->";

                string oldContent = File.ReadAllText(projectPath);
                // If the markers are missing, a new ItemGroup holding both is inserted before the
                // first "</Project>".
                if (!oldContent.Contains(start) || !oldContent.Contains(end))
                    oldContent = oldContent.Insert(oldContent.IndexOf("</Project>"), "<ItemGroup>\n" + start + "\n" + end + "\n</ItemGroup>\n");

                // For TYPE_EMBRES and "a.png" this builds <EmbeddedResource Include="a.png" />. A
                // line that already exists anywhere in the file returns true without a write. New
                // lines go right after the start marker, so the newest entry comes first.
                string fileString = "<" + type + "=\"" + filename + "\" />";
                if (oldContent.Contains(fileString))
                    return true;
                oldContent = oldContent.Insert(oldContent.IndexOf(start) + start.Length, "\n" + fileString);
                OverwriteIfChanges(projectPath, oldContent);
                return true;
            }
        }

        public static bool Replace(string filename, string start, string end, string with)
        {
            lock (_locker)
            {
                string file = File.ReadAllText(filename);
                if (!file.Contains(start) || !file.Contains(end))
                    return false;

                // pre ends with the start marker, and post starts at the first end marker after
                // it. Both markers stay, and only the text between them is replaced.
                string pre = file.Substring(0, file.IndexOf(start) + start.Length);
                string afterStart = file.Substring(file.IndexOf(start) + start.Length);
                string post = afterStart.Substring(afterStart.IndexOf(end));

                string result = pre + with + post;
                if (file == result)
                    return false;
                OverwriteIfChanges(filename, result);
                return true;
            }
        }

        /// <summary>
        /// Returns the text after the first start and before the next end; both markers are
        /// expected to be present.
        /// </summary>
        public static string Between(string txt, string start, string end)
        {
            txt = txt.Substring(txt.IndexOf(start) + start.Length);
            return txt.Substring(0, txt.IndexOf(end));
        }

        public static void CopyDirectory(string from, string to)
        {
            lock (_locker)
            {
                Directory.CreateDirectory(to);

                // Copy all the files, existing files are kept
                foreach (string file in Directory.GetFiles(from))
                {
                    try
                    {
                        string fileName = Path.GetFileName(file);
                        // File.Copy without overwrite throws when the target exists. The empty
                        // catch swallows that error and any other copy error.
                        File.Copy(file, Path.Combine(to, fileName));
                    }
                    catch (Exception)
                    {
                    }
                }
                foreach (string subdirectory in Directory.GetDirectories(from))
                {
                    try
                    {
                        CopyDirectory(subdirectory, Path.Combine(to, Path.GetFileName(subdirectory)));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void DeleteFilesInFolder(string deleteFolder)
        {
            lock (_locker)
            {
                foreach (string file in Directory.GetFiles(deleteFolder))
                {
                    try
                    {
                        File.Delete(Path.Combine(deleteFolder, Path.GetFileName(file)));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void SaveDictionary(IDictionary<string, string> d, string filename)
        {
            lock (_locker)
            {
                lock (d)
                {
                    // Each key becomes an element name, so keys must be valid XML names or
                    // XElement throws. The dictionary is locked as well, the same object
                    // EVRERENString locks.
                    XElement xElement = new XElement("root", d.Select(kv => new XElement(kv.Key, kv.Value)));
                    xElement.Save(filename, SaveOptions.OmitDuplicateNamespaces);
                }
            }
        }

        public static IDictionary<string, string> LoadDictionary(string input, bool isPath)
        {
            lock (_locker)
            {
                if (isPath && !File.Exists(input))
                    return null;
                // Raw XML strings, but not file paths, have "1/0" and "1\0" replaced with "1.0"
                // before parsing. Duplicate element names make ToDictionary throw.
                return XElement.Parse(isPath ? File.ReadAllText(input) : input.Replace("1/0", "1.0").Replace("1\\0", "1.0")).Elements().ToDictionary(k => k.Name.ToString(), v => v.Value);
            }
        }
    }
}
