/*
 * Stand-in for Xamarin.Essentials, the phone's device APIs. Only the members the app calls are
 * here. Device actions (browser, launcher, mail, vibration, speech) print what they would do on
 * the console; Preferences are kept in an XML file under the user's data folder so values survive
 * a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only prints the text on the console with a "[device] " prefix, unlike Xamarin.Essentials,
    /// where each of these calls acts on the device.
    /// </summary>
    static class Device
    {
        public static void Print(string what) => Console.WriteLine("[device] " + what);
    }

    public static class AppInfo
    {
        static Assembly App => Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly;
        public static string Name => App.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? App.GetName().Name;
        public static string PackageName => App.GetName().Name;
        public static string VersionString => App.GetName().Version.ToString(3);
        public static string BuildString => App.GetName().Version.Revision.ToString();
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 2160, 3);
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// The platform comes from the QUIZ_PLATFORM environment variable: exactly "UWP" gives UWP
        /// and anything else, unset included, gives Android, unlike Xamarin.Essentials, which
        /// reports the device it runs on.
        /// </summary>
        public static DevicePlatform Platform => Environment.GetEnvironmentVariable("QUIZ_PLATFORM") == "UWP" ? DevicePlatform.UWP : DevicePlatform.Android;
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode mode = BrowserLaunchMode.SystemPreferred)
        {
            Device.Print("browser opens " + uri);
            // Always returns true without opening anything, where Xamarin.Essentials opens a
            // browser.
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Device.Print("launcher opens " + uri);
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Device.Print("mail to " + string.Join(", ", message.To) + ": " + message.Subject);
            return Task.CompletedTask;
        }
    }

    public static class Vibration
    {
        public static void Vibrate(double duration) => Device.Print("vibrates " + duration + " ms");
    }

    public class Locale { }

    public class SpeechOptions { }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default)
        {
            Device.Print("speaks \"" + text + "\"");
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public static class Connectivity
    {
        /// <summary>
        /// Always reports Internet over WiFi, unlike Xamarin.Essentials, which reports the device's
        /// actual connection.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    }

    public static class Preferences
    {
        static readonly object locker = new object();
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppInfo.PackageName, "preferences.xml");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? XElement.Load(FilePath).Elements("pref").ToDictionary(e => (string)e.Attribute("key"), e => e.Value) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (locker)
                return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (locker)
            {
                Values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                new XElement("preferences", Values.Select(kv => new XElement("pref", new XAttribute("key", kv.Key), kv.Value))).Save(FilePath + ".new");
                File.Move(FilePath + ".new", FilePath, true);
            }
        }
    }
}
