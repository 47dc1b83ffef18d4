/*
 * Blur takes no arguments and has an empty body, so calling it has no effect.
 */
using Xamarin.Forms;
namespace LannoTia.Tools
{
    internal class BlurImage
    { public static void Blur() { } }
}
