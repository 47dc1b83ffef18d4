/*
 * Provides typed settings stored by key in per-file XML dictionaries. EVRERENString does the
 * work: it loads each file's dictionary once into a static cache, so every setting made for the
 * same file shares and rewrites that one dictionary. EVRERENInt and EVRERENDouble wrap a
 * EVRERENString and convert values to and from text.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelveVex.Tools
{
    public class EVRERENPropertie
    {
        public EVRERENPropertie()
        {
        }

        public class EVRERENString
        {
            /// <summary>
            /// Keyed by the filename string. The first setting for a file loads the file, and later
            /// settings reuse the same dictionary.
            /// </summary>
            static Dictionary<string, IDictionary<string, string>> ds = new Dictionary<string, IDictionary<string, string>>();

            string filename;
            bool isPath;
            IDictionary<string, string> d;
            string value;
            string defValue;

            public string Key { get; }

            public delegate void NewValue(string txt);
            public event NewValue NewValueSet;

            public EVRERENString(string key, string filename, string defValue = null, bool isPath = true)
            {
                if (ds.ContainsKey(filename))
                {
                    d = ds[filename];
                }
                else
                {
                    // With isPath false, the filename argument is parsed as XML text and used as
                    // the cache key; such settings are kept in memory and never saved.
                    d = EVRERENFiles.LoadDictionary(filename, isPath);
                    if (d == null)
                        d = new Dictionary<string, string>();
                    ds.Add(filename, d);
                }
                Key = key;
                this.filename = filename;
                this.isPath = isPath;
                this.defValue = defValue;
            }

            public void Set(string value)
            {
                lock (d)
                {
                    if (d.ContainsKey(Key))
                        d[Key] = value;
                    else
                        d.Add(Key, value);
                    var oldValue = this.value;
                    this.value = value;
                    // Creates the folder before saving. Each save writes the whole dictionary,
                    // including the other keys.
                    if (isPath)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
                        EVRERENFiles.SaveDictionary(d, filename);
                    }

                    // Compares with the last value set through this instance, which starts as
                    // null. The first Set of a non-null value therefore always raises the event,
                    // even if the file already held that value.
                    if (NewValueSet != null && this.value != oldValue)
                        NewValueSet?.Invoke(value);
                }
            }

            public string Get()
            {
                if (d.ContainsKey(Key))
                    return d[Key];
                else
                    return defValue;
            }

            public override string ToString()
            {
                return Get();
            }
        }


        public class EVRERENInt
        {
            EVRERENString dicString;
            public string Key { get; }
            public EVRERENInt(string key, string filename, int defValue = 0, bool isPath = true)
            {
                Key = key;
                // defValue is read while the file holds no value for this key.
                dicString = new EVRERENString(key, filename, defValue.ToString(), isPath);
            }

            public int Get()
            {
                try
                {
                    // Text that is not a number returns 0.
                    return int.Parse(dicString.Get());
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            public void Set(int value)
            {
                dicString.Set(value.ToString());
            }
        }

        public class EVRERENDouble
        {
            EVRERENString dicString;

            public EVRERENDouble(string key, string filename, double defValue = 0.0, bool isPath = true)
            {
                // defValue is read while the file holds no value for this key.
                dicString = new EVRERENString(key, filename, defValue.ToString(), isPath);
            }

            public double Get()
            {
                try
                {
                    return Double.Parse(dicString.Get());
                }
                catch (Exception)
                {
                    return 0.0;
                }
            }

            public void Set(double value)
            {
                // Formats with the current culture, as Double.Parse in Get also does.
                dicString.Set(value.ToString());
            }
        }
    }
}
