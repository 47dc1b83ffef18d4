using System.Collections.Generic;

namespace QuizApp.Tests
{
    /// <summary>
    /// The settings that point the app at the local stand-in servers.
    /// </summary>
    public static class Servers
    {
        public static Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();
    }
}
