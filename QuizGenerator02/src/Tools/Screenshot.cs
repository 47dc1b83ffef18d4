/*
 * Waits three seconds, starts a platform screen capture without awaiting it, then waits three
 * more.
 */
using System;
using System.Threading.Tasks;

namespace QuizGenerator02.Tools
{
    class Screenshot
    {
        public static async Task DoScreenshot()
        {
            await Task.Delay(3000);
            PlatformTools.CaptureAsync();
            await Task.Delay(3000);
        }
    }
}
