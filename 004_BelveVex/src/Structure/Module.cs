using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text; using System.Text.RegularExpressions;

using Newtonsoft.Json;

using QuizData;

using BelveVex.Tools;
using RSAString = BelveVex.Tools.EVRERENPropertie.EVRERENString;
using RSAInt = BelveVex.Tools.EVRERENPropertie.EVRERENInt;

namespace BelveVex.Structure {
    public class Module {

        private static List<Module> allModules;
        public Dictionary<Language, RSAString> names = new Dictionary<Language, RSAString>();

        public string path;
        public string name;

        private RSAString RSSelect { get; }


        public const string STATUS_PREPARATION = "Preparation";
        public const string STATUS_VERIFICATION = "Verification";
        public const string STATUS_PUBLISHED = "Published";
        public const string STATUS_DECLINED = "Declined";

        public string color;
        public string icon;

        public Module(string input, bool create = false, string color = "#ff0000", string icon = null) {
            if (allModules == null)
                allModules = new List<Module>();

            this.color = color;

            // The working directory is used as the starting point for locating module folders on
            // desktop.
            String assemblyFolder = Environment.CurrentDirectory;
            String androidResourceName = input.Replace(".", "/");
            bool desktop = true;

            // Desktop versus Android is decided only from the current working directory, not from
            // the platform.
            if (assemblyFolder.Contains("ModuleGeneratorGUI") || assemblyFolder.Contains("ModuleGeneratorCLI")) {
                // Windows / Mono Solution
                if (assemblyFolder.Contains("ModuleGeneratorGUI")) {
                    // Cuts at the first occurrence of the marker, so an earlier folder with the
                    // same name shortens the root even more.
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("ModuleGeneratorGUI"));
                }
                if (assemblyFolder.Contains("ModuleGeneratorCLI")) {
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("ModuleGeneratorCLI"));
                }
                if (assemblyFolder.Contains("QuizData")) {
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("QuizData"));
                }

                // Removes the folder prefix so that path and name are built only from the
                // resource-relative part.
                input = input.Replace(assemblyFolder, "");

                path = assemblyFolder + input.Replace(".Config.config.txt", "").Replace(".", "/").Replace("_", " ");
                // ResPath is built from path, so path must be assigned before this line.
                androidResourceName = ResPath + "/config.txt";
                // Takes the text after the last "Mod". For example, "X.ModGeo.Config.config.txt"
                // gives "Geo". If the input has no "Mod", LastIndexOf returns -1 and the name
                // starts at the third character.
                name = input.Substring(input.LastIndexOf("Mod") + 3).Replace(".Config.config.txt", "");
                this.icon = icon;
            } else
            {
                //Android/Xamarin
                XamarinIconPath = icon;
                desktop = false;
            }


            // Contains compares references because Module does not override Equals, so every new
            // instance is added. Line 39 has already set allModules, so this getter does not
            // rescan resources while a scan is building modules.
            if (!AllModules.Contains(this))
                AllModules.Add(this);

            DroidStatus = new RSAString("DroidStatus", androidResourceName, null, desktop);
            IOSStatus = new RSAString("IOSStatus", androidResourceName, null, desktop);

            VersioniOS = new RSAInt("VersioniOS", androidResourceName, 0, desktop);
            VersionDroid = new RSAInt("VersionDroid", androidResourceName, 0, desktop);

            ShortAppName = new RSAString("ShortAppName", androidResourceName, name, desktop);
            Plural = new RSAString("Plural", androidResourceName, null, desktop);

            HighscoreId = new RSAString("HighscoreId", androidResourceName, "TestKey1", desktop);
            AppleId = new RSAString("AppleId", androidResourceName, null, desktop);

            AppName = new RSAString("AppName", androidResourceName, name, desktop);

            GiphyKey = new RSAString("GiphyKey", androidResourceName, "YOUR_GIPHY_API_KEY", desktop);

            AppColor = new RSAString("Color", androidResourceName, "#777777", desktop);
            Create = new RSAString("Create", androidResourceName, null, desktop);
            Icon = new RSAString("Icon", androidResourceName, null, desktop);
            ID = new RSAString("ID", androidResourceName, null, desktop);
            BundleId = new RSAString("BundleId", androidResourceName, null, desktop);
            // BundleId falls back to ID when it is empty, so ID must be created first.
            if(string.IsNullOrEmpty(BundleId.Get())) {
                BundleId.Set(ID.Get());
            }
            KeyWords = new RSAString("KeyWords", androidResourceName, name + ";", desktop);
            IsPublished = new RSAString("IsPublished", androidResourceName, "false", desktop);
            AdDroidAppId = new RSAString("AdDroidAppId", androidResourceName, "", desktop);
            AdDroidInterId = new RSAString("AdDroidInterId", androidResourceName, "", desktop);
            AdDroidBannerId = new RSAString("AdDroidBannerId", androidResourceName, "", desktop);
            AdIOSAppId = new RSAString("AdIOSAppId", androidResourceName, "", desktop);
            AdIOSInterId = new RSAString("AdIOSInterId", androidResourceName, "", desktop);
            AdIOSBannerId = new RSAString("AdIOSBannerId", androidResourceName, "", desktop);
            ClApiKey = new RSAString("ClApiKey", androidResourceName, "", desktop);
            ClHsApiKey = new RSAString("ClHsApiKey", androidResourceName, "YOUR_CL_HS_API_KEY", desktop);
            Emojis = new RSAString("Emojis", androidResourceName, "😄👍😊💪😁👏😍☝😅👌😎", desktop);

            // Removes ASCII letters, digits, spaces, hyphens, plus signs and line breaks from the
            // emoji list. Set is called again only when something was removed, and the cleaned
            // value passes unchanged, so the handler does not loop.
            Emojis.NewValueSet += (newValue) => {
                Regex rgx = new Regex("[a-zA-Z0-9 -]");
                string clearedNewValue = rgx.Replace(newValue, "").Replace("+", "").Replace(Environment.NewLine, "").Replace("\n", "").Replace("\r", "");

                if(newValue != clearedNewValue) {
                    Emojis.Set(clearedNewValue);
                }
            };

            RSSelect = new RSAString("RSSelect", androidResourceName, "false", desktop);

            // One name entry per language. Name reads the L_DE entry, so it must stay in
            // Language.All.
            foreach (var item in Language.All) {
                names.Add(item, new RSAString("NAME_" + item.ShortString, androidResourceName, null, desktop));
            }
        }

        public Boolean Select {
            get {
                // Any stored value other than exactly "true", including null, reads as false.
                return RSSelect.Get() == "true";
            }

            set {
                RSSelect.Set(value ? "true" : "false");
            }
        }

        public RSAString ShortAppName { get; }   // name
        public RSAString Plural { get; }
        public RSAString HighscoreId { get; }
        public RSAString AppleId { get; }
        public RSAString BundleId { get; }
        public RSAString GiphyKey { get; }
        public RSAString AppName { get; }
        public string Name {
            get {
                // Can be null, because the per-language names default to null.
                return names[Language.L_DE].Get();
            }
        }
        public RSAString KeyWords { get; }
        public RSAString AppColor { get; }
        public RSAString Create { get; }
        public RSAString DroidStatus { get; }
        public RSAString IOSStatus { get; }
        public RSAString Icon { get; }
        public RSAString ID { get; }
        public RSAString IsPublished { get; }

        public RSAString Emojis { get; }

        public RSAString AdDroidAppId { get; }
        public RSAString AdDroidInterId { get; }
        public RSAString AdDroidBannerId { get; }
        public RSAString AdIOSAppId { get; }
        public RSAString AdIOSInterId { get; }
        public RSAString AdIOSBannerId { get; }
        public RSAString ClApiKey { get; }
        public RSAString ClHsApiKey { get; }

        public RSAInt VersionDroid { get; }
        public RSAInt VersioniOS { get; }

        public static List<Module> AllModules {
            get {
                // The list is assigned before the scan so that constructors run during it see a
                // non-null list and only append.
                if (allModules == null) {
                    allModules = new List<Module>();
                    QuizData.QuizData d = new QuizData.QuizData();
                    // Resource names are sorted so that module order does not depend on manifest
                    // order.
                    foreach (var s in d.GetType().GetTypeInfo().Assembly.GetManifestResourceNames().OrderBy(o => o).ToList()) {
                        // Any resource whose name ends in "config.txt" becomes a module.
                        if (s.EndsWith("config.txt")) {
                            // The constructor adds the module to allModules itself, so the result
                            // of new is not kept here.
                            Module m = new Module(s);
                        }
                    }
                }

                return allModules;
            }
        }

        public string DataPath {
            get {
                return path + "/Data";
            }
        }

        public string ResPath {
            get {
                return path + "/Config";
            }
        }

        public string IconPath {
            get {
                return ResPath + "/Icon.png";
            }
        }
        public string XamarinIconPath { get; private set; }
        public string ConfigPath {
            get {
                return ResPath + "/config.txt";
            }
        }

        public override string ToString() {
            return "Module[" + name + "]: " + path;
        }

        /// <summary>
        /// Each platform adds 1, 2, 4 or 8 for Preparation, Verification, Published or Declined,
        /// and 0 for any other status. For example, Android Published and iOS Verification give 6.
        /// Declined outweighs all the other states, and the sums overlap, so Preparation on both
        /// platforms (2) equals Verification on one platform alone.
        /// </summary>
        public int OrderWeight() {
            int weight = 0;

            if (DroidStatus.Get() == STATUS_PREPARATION) weight += 1;
            if (DroidStatus.Get() == STATUS_VERIFICATION) weight += 2;
            if (DroidStatus.Get() == STATUS_PUBLISHED) weight += 4;
            if (DroidStatus.Get() == STATUS_DECLINED) weight += 8;

            if (IOSStatus.Get() == STATUS_PREPARATION) weight += 1;
            if (IOSStatus.Get() == STATUS_VERIFICATION) weight += 2;
            if (IOSStatus.Get() == STATUS_PUBLISHED) weight += 4;
            if (IOSStatus.Get() == STATUS_DECLINED) weight += 8;

            return weight;
        }
    }
}
