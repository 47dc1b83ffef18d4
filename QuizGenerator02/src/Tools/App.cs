/*
 * Builds a cached list of App entries, one per published module, for display in the quiz app.
 * GetAllAppsAndInit awaits Init, which fills the static allApps list once; later calls find it
 * non-null and return the same list. Init reads each module's values through their Get calls and
 * passes them to the constructor, which normalises the name, id and short name. The image and
 * width properties are recomputed on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using BelveVex.Structure;
using Xamarin.Essentials;
using System.Reflection;
using System.Threading.Tasks;
using Module = BelveVex.Structure.Module;

namespace QuizGenerator02.Tools
{
    class App
    {
        public static async Task<List<App>> GetAllAppsAndInit()
        {
            await Init();

            return allApps;
        }

        public static List<App> allApps { get; set; }
        public string Id { get; set; }
        string icon;
        /// <summary>
        /// The getter builds the resource name from shortName alone, e.g. shortName "geo" gives
        /// QuizData.AnyAppData.ad_geo.png; the setter only stores into icon.
        /// </summary>
        public string IconPath { get => "QuizData.AnyAppData.ad_" + shortName + ".png"; set => icon = value; }
        public string Color { get; set; }
        public string Name { get; set; }
        public string HighscoreId { get; set; }
        public ImageSource ImageSource { get => ImageSource.FromResource(IconPath, typeof(QuizData.QuizData).GetTypeInfo().Assembly); }
        private string shortName;
        public string FAChar { get; set; } = "fa-cloud";
        public string Desc { get; set; } = "A great quiz app!";
        static long displayWidth;
        /// <summary>
        /// Pixel width divided by density gives device-independent units, e.g. 1080 / 2.625 = 411;
        /// the value is cached in a static field shared by all instances and recomputed only while
        /// it is 0.
        /// </summary>
        public long DisplayWidth { get { displayWidth = displayWidth == 0 ? (long)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) : displayWidth; return displayWidth; } }

        public App(string shortName, string name, string color, string iconPath, string highscoreId, string id)
        {
            // Falls back to the full name when no short name is given, so the icon path still has
            // a key.
            this.shortName = string.IsNullOrEmpty(shortName) ? name : shortName;
            Color = color;
            // "History" becomes "History Quiz"; "Math Quiz" stays as it is.
            if (!name.EndsWith("Quiz"))
            {
                name += " Quiz";
            }
            Name = name;
            // Path separators become dots, e.g. "a/b\c" gives "a.b.c".
            Id = id.Replace("/", ".").Replace("\\", ".");
            IconPath = iconPath.Replace("_", " ");
            HighscoreId = highscoreId;
        }

        static async Task Init()
        {
            if (allApps != null)
            {
                return;
            }
            allApps = new List<App>();
            foreach (Module i in Module.AllModules)
            {
                i.IsPublished.Get();
                i.ID.Get();
                i.ShortAppName.Get();
            }
            foreach (Module mod in Module.AllModules.Where(
                mod => mod.IsPublished.Get() == "true"))
            {
                if (mod != null)
                {
                    // iOS uses the Apple id and other platforms the module ID; a null id becomes
                    // "".
                    string id = Device.RuntimePlatform == Device.iOS ? (mod.AppleId.Get() ?? "") : (mod.ID.Get() ?? "");
                    App newMod = new App(mod.ShortAppName.Get(), mod.names[LannoTia.Tools.Config.MainLanguage].Get(), mod.AppColor.Get(), mod.XamarinIconPath, mod.HighscoreId.Get(), id);
                    allApps.Add(newMod);
                }
            }
        }
    }
}
