using System.Linq;
using System.Reflection;
using FormsHost;
using Xamarin.Forms;

namespace QuizApp.Head
{
    /// <summary>
    /// Sets Forms up on the host, registers this machine's platform services, creates the app,
    /// starts it and keeps the main loop.
    /// </summary>
    public static class Program
    {
        public static void Setup()
        {
            Host.Init();
            Host.IconNames = typeof(LannoTia.Tools.FAChars).GetFields(BindingFlags.Public | BindingFlags.Static)
                .GroupBy(f => (string)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);
            DependencyService.Register<QuizGenerator02.Tools.IPlatformTools, PlatformTools>();
            DependencyService.Register<QuizGenerator02.Tools.INotificationManager, NotificationManager>();
        }

        public static void Main()
        {
            Setup();
            Host.Start(() => new QuizGenerator02.App());
            Host.Run();
        }
    }
}
