/*
 * Declares per-platform services: file paths, saving a URL image with optional blur, window size,
 * package name, capture, rating and payment checks.
 */
using System.Threading.Tasks;

namespace QuizGenerator02.Tools
{
    public interface IPlatformTools
    {
        string GetPath(string fileName = "");

        void SaveImageFromUrl(string urlString, string localFileName, bool blurImage);

        double WindowWidth();

        double WindowHeight();

        string PackageName { get; }

        void CaptureAsync();

        void Rate();

        bool IsPayed();

        Task<bool> TryPay();
    }
}
