/*
 * Starts the Servers.dll program with dotnet on a port of its choosing, reads the URL it prints,
 * and builds Settings, which points every service address of the app at a path under that URL.
 * Dispose kills the process. Shared is one instance started lazily, while tests that look at the
 * server's state start their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace QuizApp.Tests
{
    /// <summary>
    /// The stand-in servers on a free port, and the settings that point the app at them.
    /// </summary>
    public sealed class Servers : IDisposable
    {
        public const string ApiKey = "6f1d3c52-8a4e-4f0b-9c7d-2e5a1b3c4d5e";
        public const string Scoreboard = "2b7e9f10-3c4d-4e5f-8a9b-0c1d2e3f4a5b";

        /// <summary>
        /// Lazy starts the shared process only on first use and only once, even when tests on
        /// several threads ask for it.
        /// </summary>
        static readonly Lazy<Servers> shared = new Lazy<Servers>(() => new Servers());

        /// <summary>
        /// One instance for the tests that don't look at the servers' state.
        /// </summary>
        public static Servers Shared => shared.Value;

        readonly Process process;

        public string Url { get; }

        public Dictionary<string, string> Settings { get; }

        public Servers()
        {
            // Port 0 lets the server pick a free port, so several instances can run side by side.
            // The key and scoreboard passed here are the same ones the tests and Settings use.
            var start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Servers.dll") + "\" --port 0 --zennotec-key " + ApiKey + " --scoreboard " + Scoreboard)
            {
                RedirectStandardOutput = true, UseShellExecute = false
            };
            process = Process.Start(start);
            // This hook kills the child process at exit even for instances that are never
            // disposed, such as Shared.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Dispose();
            // ReadLine blocks until the server prints "listening on" followed by its URL, so the
            // constructor returns only once the server is up.
            Url = process.StandardOutput.ReadLine().Replace("listening on ", "");
            Settings = new Dictionary<string, string>
            {
                ["ZENNOTEC_API_URL"] = Url + "zennotec/api/",
                ["ZENNOTEC_API_KEY"] = ApiKey,
                ["ZENNOTEC_SCOREBOARD"] = Scoreboard,
                ["STATISTICS_API_URL"] = Url + "globalstats/",
                ["GIPHY_API_URL"] = Url + "giphy/v1/gifs/search",
                ["WIKIDATA_URL"] = Url + "wikidata",
                ["WIKIPEDIA_URL"] = Url + "wikipedia/{0}",
                ["COMMONS_URL"] = Url + "commons",
                ["TRANSLATE_API_URL"] = Url + "translate",
            };
        }

        public void Dispose()
        {
            // Exceptions from Kill are ignored, so disposing a second time, for example from the
            // exit hook, does not throw.
            try { process.Kill(); } catch (Exception) { }
        }
    }
}
