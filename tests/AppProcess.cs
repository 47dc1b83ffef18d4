/*
 * Runs the app as a separate dotnet process with its own data folder, the environment settings of
 * a Servers instance and an optional platform, and gathers its standard output and error into one
 * shared buffer. Tests drive it by writing lines to standard input and polling that buffer: Screen
 * cuts out the last printed frame, WaitFor and WaitForOutput poll, Number finds an item's
 * bracketed index, and Tap and Type send it. Preferences are read and written straight in the XML
 * file under Home, so a test can preset state before the start and check it afterwards. Send
 * records how much output existed, so Recent and WaitForOutput see only what came after the last
 * line sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace QuizApp.Tests
{
    /// <summary>
    /// The app started as the README's start command starts it, used through its text screen.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// Length of the output at the moment of the last Send; Recent starts there.
        /// </summary>
        int sent;

        public string Home { get; }

        public string Files => Path.Combine(Home, "com.example.treequiz", "files");

        public AppProcess(Dictionary<string, string> prefs = null, string home = null, Servers servers = null, string platform = null)
        {
            // Passing an existing home lets a new process start on the files an earlier one left
            // there.
            Home = home ?? Directory.CreateTempSubdirectory("quizapp").FullName;
            if (prefs != null)
                SetPrefs(Home, prefs);
            var start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "com.example.treequiz.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            // On Linux, .NET takes LocalApplicationData from XDG_DATA_HOME, which puts the
            // Preferences file at PrefsFile(Home) and the app's files under Files.
            start.Environment["XDG_DATA_HOME"] = Home;
            foreach (var kv in (servers ?? Servers.Shared).Settings)
                start.Environment[kv.Key] = kv.Value;
            if (platform != null)
                start.Environment["QUIZ_PLATFORM"] = platform;
            process = Process.Start(start);
            // The handlers run on other threads, hence the lock; each line is appended with a
            // newline, and a null at the end of a stream adds an empty line.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            // Reading starts only after both handlers are attached, so no early line is missed.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// Preferences with the terms accepted and the given keys ("Key" for True, "Key=value").
        /// </summary>
        public static Dictionary<string, string> Prefs(params string[] keys)
        {
            var prefs = new Dictionary<string, string> { ["AcceptAgbs"] = "True" };
            foreach (var key in keys)
                prefs[key.Split('=')[0]] = key.Contains('=') ? key.Split('=')[1] : "True";
            return prefs;
        }

        public static string PrefsFile(string home) => Path.Combine(home, "com.example.treequiz", "preferences.xml");

        public static void SetPrefs(string home, Dictionary<string, string> prefs)
        {
            var file = PrefsFile(home);
            // Entries already in the file are kept, and the given keys overwrite entries of the
            // same name.
            var values = File.Exists(file) ? XElement.Load(file).Elements().ToDictionary(e => (string)e.Attribute("key"), e => e.Value) : new Dictionary<string, string>();
            foreach (var kv in prefs)
                values[kv.Key] = kv.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XElement("preferences", values.Select(kv => new XElement("pref", new XAttribute("key", kv.Key), kv.Value))).Save(file);
        }

        /// <summary>
        /// Gives null for a key that is not in the file; XElement.Load throws if the file does not
        /// exist.
        /// </summary>
        public string Pref(string key) => XElement.Load(PrefsFile(Home)).Elements().FirstOrDefault(e => (string)e.Attribute("key") == key)?.Value;

        public void WaitForPref(string key, string value, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end && Pref(key) != value)
                Thread.Sleep(100);
            // Checked again after the loop, so a value reached during the last sleep still passes.
            if (Pref(key) != value)
                throw new TimeoutException(key + " is " + Pref(key) + ", not " + value);
        }

        public string Output { get { lock (output) return output.ToString(); } }

        /// <summary>
        /// The output since the last line sent.
        /// </summary>
        public string Recent => Output.Substring(Math.Min(sent, Output.Length));

        /// <summary>
        /// The last screen printed.
        /// </summary>
        public string Screen
        {
            get
            {
                // A frame runs from a "==== title ====" line to the first "----" after it;
                // Singleline lets the dots cross lines, and the lazy quantifiers stop each match
                // at the nearest "----". Before the first frame the result is "".
                var frames = Regex.Matches(Output, @"==== .*? ====\n.*?\n----", RegexOptions.Singleline);
                return frames.Count == 0 ? "" : frames[frames.Count - 1].Value;
            }
        }

        /// <summary>
        /// Waits until the last screen holds the text, and returns it.
        /// </summary>
        public string WaitFor(string text, int seconds = 40)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                // Screen is read again on return, so the returned frame can be newer than the one
                // checked, when the app prints in between.
                if (Screen.Contains(text))
                    return Screen;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no screen with '" + text + "':\n" + Output);
        }

        /// <summary>
        /// Waits until the output since the last input holds the text.
        /// </summary>
        public void WaitForOutput(string text, int seconds = 40)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (Recent.Contains(text))
                    return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no output '" + text + "':\n" + Output);
        }

        public void Send(string line)
        {
            // Set before writing, so any output this line causes counts as recent.
            sent = Output.Length;
            process.StandardInput.WriteLine(line);
        }

        /// <summary>
        /// The number of the item on the screen whose text is the given text, else of the first
        /// whose text holds it.
        /// </summary>
        public int Number(string text, int seconds = 40)
        {
            string screen = WaitFor(text, seconds);
            // An item is a line starting "[n] ". An exact match of the whole line wins; otherwise
            // the first item whose line holds the text anywhere, as Tap("London / capital") picks
            // the "[n] London / capital…" line.
            var m = Regex.Match(screen, @"^\[(\d+)\] " + Regex.Escape(text) + "$", RegexOptions.Multiline);
            if (!m.Success)
                m = Regex.Match(screen, @"^\[(\d+)\] [^\n]*" + Regex.Escape(text), RegexOptions.Multiline);
            if (!m.Success)
                throw new InvalidOperationException("'" + text + "' is no item:\n" + Screen);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>
        /// The number of the first item below the given text.
        /// </summary>
        public int NumberAfter(string text)
        {
            string screen = WaitFor(text);
            // Searches from the first place the text occurs for the first line starting with
            // "[n]"; when there is none, the group is empty and int.Parse throws a
            // FormatException.
            return int.Parse(Regex.Match(screen.Substring(screen.IndexOf(text)), @"^\[(\d+)\]", RegexOptions.Multiline).Groups[1].Value);
        }

        public void Tap(string text, int seconds = 40) => Send(Number(text, seconds).ToString());

        public void Type(string item, string value) => Send("type " + Number(item) + " " + value);

        public void Dispose()
        {
            // Kill(true) also ends child processes; an exception, for example when the process has
            // already exited, is ignored so Dispose still frees the Process.
            try { process.Kill(true); } catch (Exception) { }
            process.Dispose();
        }
    }
}
