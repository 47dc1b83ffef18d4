/*
 * Supplies the app's platform services on a desktop host. Files sit in a "files" folder under
 * local application data and the package name; downloaded pictures are re-encoded there as JPEG.
 * Window size and screen text come from Host, and the paid state is read from the stored
 * RSPrefs.Purchased flag.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FormsHost;
using LannoTia;
using QuizGenerator02.Tools;
using SkiaSharp;
using Xamarin.Essentials;

namespace QuizApp.Head
{
    /// <summary>
    /// The app's platform services on this machine: files live under the user's data folder.
    /// </summary>
    public class PlatformTools : IPlatformTools
    {
        public string PackageName => AppInfo.PackageName;

        public string GetPath(string fileName = "")
        {
            // Creates the folder on every call, so callers need no setup; for example
            // GetPath("a.jpg") gives <local data>/<package>/files/a.jpg, and the default ""
            // returns the folder itself.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), PackageName, "files");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Downloads the picture and keeps it as a JPEG, blurred when asked.
        /// </summary>
        public void SaveImageFromUrl(string urlString, string localFileName, bool blurImage)
        {
            byte[] data;
            using (var client = new HttpClient())
                data = client.GetByteArrayAsync(urlString).GetAwaiter().GetResult();
            // The bitmap is drawn onto a surface of its own size, so blurring with sigma 15 keeps
            // the dimensions; the snapshot is then saved at JPEG quality 90.
            using (var bitmap = SKBitmap.Decode(data))
            using (var surface = SKSurface.Create(new SKImageInfo(bitmap.Width, bitmap.Height)))
            using (var paint = new SKPaint { ImageFilter = blurImage ? SKImageFilter.CreateBlur(15, 15) : null })
            {
                surface.Canvas.DrawBitmap(bitmap, 0, 0, paint);
                using (var jpeg = surface.Snapshot().Encode(SKEncodedImageFormat.Jpeg, 90))
                    File.WriteAllBytes(GetPath(localFileName), jpeg.ToArray());
            }
        }

        public double WindowWidth() => Host.Width;

        public double WindowHeight() => Host.Height;

        /// <summary>
        /// The name has one-second resolution, so a second capture within the same second
        /// overwrites the first.
        /// </summary>
        public void CaptureAsync() => File.WriteAllText(GetPath("screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt"), Host.Loop.Invoke(() => Host.Screen));

        public void Rate() => Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + PackageName));

        public bool IsPayed() => RSPrefs.Purchased.Get();

        public async Task<bool> TryPay()
        {
            await Purchase.BuyPurchase();
            // The result is the stored flag read after the purchase flow, not a value returned by
            // BuyPurchase.
            return RSPrefs.Purchased.Get();
        }
    }
}
