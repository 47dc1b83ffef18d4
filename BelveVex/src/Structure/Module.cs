/*
 * Each Module holds one quiz module's settings as EVRERENString and EVRERENInt properties bound to
 * keys in a config resource, each with a default value. The static AllModules getter builds the
 * shared registry lazily: it scans QuizData's manifest resources for names ending in "config.txt"
 * and constructs a Module for each, and every constructor appends itself to that list. When the
 * working directory lies under a generator folder, the constructor derives path and name from the
 * resource name and reads the config as a file. Otherwise it keeps the icon as XamarinIconPath and
 * addresses the resource by its dotted name turned into slashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text; using System.Text.RegularExpressions;

using Newtonsoft.Json;

using QuizData;

using BelveVex.Tools;
using static BelveVex.Tools.EVRERENPropertie;

namespace BelveVex.Structure {
    public class Module {

        /// <summary>
        /// Shared registry that both the constructor and AllModules create when null, so building
        /// modules during a scan never starts a second scan.
        /// </summary>
        private static List<Module> allModules;
        public Dictionary<Language, EVRERENString> names = new Dictionary<Language, EVRERENString>();

        public string path;
        public string name;

        /// <summary>
        /// Backs the Select property and stores it as the text "true" or "false".
        /// </summary>
        private EVRERENString RSSelect { get; }


        /// <summary>
        /// These status texts are what OrderWeight compares DroidStatus and IOSStatus against, so
        /// stored values must match them exactly.
        /// </summary>
        public const string STATUS_PREPARATION = "Preparation";
        public const string STATUS_VERIFICATION = "Verification";
        public const string STATUS_PUBLISHED = "Published";
        public const string STATUS_DECLINED = "Declined";

        public string color;
        public string icon;

        /// <summary>
        /// Worked example, desktop: with the working directory trimmed to "C:/src/", the input
        /// "QuizData.Mod_Animals.Config.config.txt" gives path "C:/src/QuizData/Mod Animals" and
        /// name "_Animals".
        /// </summary>
        public Module(string input, bool create = false, string color = "#ff0000", string icon = null) {
            if (allModules == null)
                allModules = new List<Module>();

            this.color = color;

            String assemblyFolder = Environment.CurrentDirectory;
            String androidResourceName = input.Replace(".", "/");
            bool desktop = true;

            // The generator folders mark a desktop run, and the working directory is cut back to
            // the folder that contains them.
            if (assemblyFolder.Contains("ModuleGeneratorGUI") || assemblyFolder.Contains("ModuleGeneratorCLI")) {
                // Windows / Mono Solution
                if (assemblyFolder.Contains("ModuleGeneratorGUI")) {
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("ModuleGeneratorGUI"));
                }
                if (assemblyFolder.Contains("ModuleGeneratorCLI")) {
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("ModuleGeneratorCLI"));
                }
                // Trims again so the prefix ends before QuizData and the resource name, which
                // starts with QuizData, keeps that segment.
                if (assemblyFolder.Contains("QuizData")) {
                    assemblyFolder = assemblyFolder.Substring(0, assemblyFolder.IndexOf("QuizData"));
                }

                input = input.Replace(assemblyFolder, "");

                path = assemblyFolder + input.Replace(".Config.config.txt", "").Replace(".", "/").Replace("_", " ");
                // ResPath is built from path, so path has to be set before this line; on desktop
                // the config is then addressed by this file path.
                androidResourceName = ResPath + "/config.txt";
                // If the input contains no "Mod", LastIndexOf returns -1 and the substring starts
                // at index 2.
                name = input.Substring(input.LastIndexOf("Mod") + 3).Replace(".Config.config.txt", "");
                this.icon = icon;
            } else
            {
                //Android/Xamarin
                XamarinIconPath = icon;
                // On this branch path and name stay null, so AppName and ShortAppName default to
                // null, KeyWords defaults to ";" and the path properties start with "/".
                desktop = false;
            }


            // Contains compares references because Module does not override Equals, so every new
            // instance is added. The constructor's first lines have already set allModules, so
            // this getter does not rescan resources while a scan is building modules.
            if (!AllModules.Contains(this))
                AllModules.Add(this);

            // Every setting is read through the same resource name and the same desktop flag; the
            // third argument is the default.
            DroidStatus = new EVRERENString("DroidStatus", androidResourceName, null, desktop);
            IOSStatus = new EVRERENString("IOSStatus", androidResourceName, null, desktop);

            VersioniOS = new EVRERENInt("VersioniOS", androidResourceName, 0, desktop);
            VersionDroid = new EVRERENInt("VersionDroid", androidResourceName, 0, desktop);

            ShortAppName = new EVRERENString("ShortAppName", androidResourceName, name, desktop);
            Plural = new EVRERENString("Plural", androidResourceName, null, desktop);

            HighscoreId = new EVRERENString("HighscoreId", androidResourceName, "TestKey1", desktop);
            AppleId = new EVRERENString("AppleId", androidResourceName, null, desktop);

            AppName = new EVRERENString("AppName", androidResourceName, name, desktop);

            GiphyKey = new EVRERENString("GiphyKey", androidResourceName, "YOUR_GIPHY_API_KEY", desktop);

            AppColor = new EVRERENString("Color", androidResourceName, "#777777", desktop);
            Create = new EVRERENString("Create", androidResourceName, null, desktop);
            Icon = new EVRERENString("Icon", androidResourceName, null, desktop);
            ID = new EVRERENString("ID", androidResourceName, null, desktop);
            BundleId = new EVRERENString("BundleId", androidResourceName, null, desktop);
            // An empty BundleId is filled from ID and written back through Set.
            if(string.IsNullOrEmpty(BundleId.Get())) {
                BundleId.Set(ID.Get());
            }
            KeyWords = new EVRERENString("KeyWords", androidResourceName, name + ";", desktop);
            IsPublished = new EVRERENString("IsPublished", androidResourceName, "false", desktop);
            AdDroidAppId = new EVRERENString("AdDroidAppId", androidResourceName, "", desktop);
            AdDroidInterId = new EVRERENString("AdDroidInterId", androidResourceName, "", desktop);
            AdDroidBannerId = new EVRERENString("AdDroidBannerId", androidResourceName, "", desktop);
            AdIOSAppId = new EVRERENString("AdIOSAppId", androidResourceName, "", desktop);
            AdIOSInterId = new EVRERENString("AdIOSInterId", androidResourceName, "", desktop);
            AdIOSBannerId = new EVRERENString("AdIOSBannerId", androidResourceName, "", desktop);
            ClApiKey = new EVRERENString("ClApiKey", androidResourceName, "", desktop);
            ClHsApiKey = new EVRERENString("ClHsApiKey", androidResourceName, "YOUR_CL_HS_API_KEY", desktop);
            Emojis = new EVRERENString("Emojis", androidResourceName, "😄👍😊💪😁👏😍☝😅👌😎", desktop);

            // Removes ASCII letters, digits, spaces, hyphens, plus signs and line breaks, so "😄
            // a1+" becomes "😄". It sets again only when something was removed, so the cleaned
            // value passes the check unchanged.
            Emojis.NewValueSet += (newValue) => {
                Regex rgx = new Regex("[a-zA-Z0-9 -]");
                string clearedNewValue = rgx.Replace(newValue, "").Replace("+", "").Replace(Environment.NewLine, "").Replace("\n", "").Replace("\r", "");

                if(newValue != clearedNewValue) {
                    Emojis.Set(clearedNewValue);
                }
            };

            RSSelect = new EVRERENString("RSSelect", androidResourceName, "false", desktop);

            // Adds one name entry for each language, keyed "NAME_" plus that language's short
            // code.
            foreach (var item in Language.All) {
                names.Add(item, new EVRERENString("NAME_" + item.ShortString, androidResourceName, null, desktop));
            }
        }

        /// <summary>
        /// Any stored value other than exactly "true", including null, reads as false.
        /// </summary>
        public Boolean Select {
            get {
                return RSSelect.Get() == "true";
            }

            set {
                RSSelect.Set(value ? "true" : "false");
            }
        }

        public EVRERENString ShortAppName { get; }   // name
        public EVRERENString Plural { get; }
        public EVRERENString HighscoreId { get; }
        public EVRERENString AppleId { get; }
        public EVRERENString BundleId { get; }
        public EVRERENString GiphyKey { get; }
        public EVRERENString AppName { get; }
        /// <summary>
        /// Comes from the German entry in names, not from the name field derived from the resource.
        /// </summary>
        public string Name {
            get {
                return names[Language.L_DE].Get();
            }
        }
        public EVRERENString KeyWords { get; }
        public EVRERENString AppColor { get; }
        public EVRERENString Create { get; }
        public EVRERENString DroidStatus { get; }
        public EVRERENString IOSStatus { get; }
        public EVRERENString Icon { get; }
        public EVRERENString ID { get; }
        public EVRERENString IsPublished { get; }

        public EVRERENString Emojis { get; }

        public EVRERENString AdDroidAppId { get; }
        public EVRERENString AdDroidInterId { get; }
        public EVRERENString AdDroidBannerId { get; }
        public EVRERENString AdIOSAppId { get; }
        public EVRERENString AdIOSInterId { get; }
        public EVRERENString AdIOSBannerId { get; }
        public EVRERENString ClApiKey { get; }
        public EVRERENString ClHsApiKey { get; }

        public EVRERENInt VersionDroid { get; }
        public EVRERENInt VersioniOS { get; }

        public static List<Module> AllModules {
            get {
                if (allModules == null) {
                    allModules = new List<Module>();
                    QuizData.QuizData d = new QuizData.QuizData();
                    // Resource names are sorted before modules are built, so AllModules lists them
                    // in that order.
                    foreach (var s in d.GetType().GetTypeInfo().Assembly.GetManifestResourceNames().OrderBy(o => o).ToList()) {
                        if (s.EndsWith("config.txt")) {
                            new Module(s);
                        }
                    }
                }

                return allModules;
            }
        }

        /// <summary>
        /// DataPath, ResPath, IconPath and ConfigPath are all plain concatenations on path and are
        /// not checked against the file system.
        /// </summary>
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
        /// Each status adds its own power of two, and the Android and iOS values are summed. For
        /// example, Android Published (4) plus iOS Verification (2) gives 6, and two Declined
        /// statuses give 16. Unrecognised or null statuses add nothing, so different status pairs
        /// can reach the same weight.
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
