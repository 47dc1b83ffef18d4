using System;
using System.IO;
using FormsHost;

namespace QuizApp.Tests
{
    /// <summary>
    /// The app's classes in this process, set up as the head sets them up, with the preferences
    /// and files in a folder of their own.
    /// </summary>
    public static class InProcessApp
    {
        public static readonly string Home = Directory.CreateTempSubdirectory("quizapp-inproc").FullName;

        static InProcessApp()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
            QuizApp.Head.Program.Setup();
            Host.Loop.Invoke(() => new QuizGenerator02.App());
        }

        public static void Ensure() { }

        /// <summary>
        /// Runs what is waiting on the main thread.
        /// </summary>
        public static void Settle() => Host.Loop.Invoke(() => { });
    }
}
