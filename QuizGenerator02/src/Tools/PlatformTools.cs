/*
 * Static entry points to platform features, each forwarding to the IPlatformTools implementation
 * registered with DependencyService. Window size queries use that implementation only on UWP and
 * read the main display elsewhere.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace QuizGenerator02.Tools
{
    public class PlatformTools
    {
        public static void Rate()
        {
            // DependencyService.Get returns null when no implementation is registered, so these
            // calls would then throw NullReferenceException.
            DependencyService.Get<IPlatformTools>().Rate();
        }

        public static void CaptureAsync()
        {
            DependencyService.Get<IPlatformTools>().CaptureAsync();
        }

        public static string GetPath(string fileName)
        {
            return DependencyService.Get<IPlatformTools>().GetPath(fileName);
        }

        public static void SaveImageFromUrl(string urlString, string localFileName, bool blur)
        {
            DependencyService.Get<IPlatformTools>().SaveImageFromUrl(urlString, localFileName, blur);
        }

        public static string PackageName
        {
            get { return DependencyService.Get<IPlatformTools>().PackageName; }
        }

        public static double WindowHeight()
        {
            if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                return DependencyService.Get<IPlatformTools>().WindowHeight();
            }
            // Xamarin.Essentials reports this in physical pixels, not device-independent units.
            return DeviceDisplay.MainDisplayInfo.Height;
        }

        public static double WindowWidth()
        {
            if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                return DependencyService.Get<IPlatformTools>().WindowWidth();
            }
            // Also in physical pixels.
            return DeviceDisplay.MainDisplayInfo.Width;
        }

        public static bool IsPayed()
        {
            return true;
        }

        public static async Task<bool> TryPay()
        {
            return true;
        }
    }
}
