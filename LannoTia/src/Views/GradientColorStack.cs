/*
 * Holds start and end colours plus an orientation flag for a gradient layer, both colours
 * defaulting to Config.MainColor.
 */
using LannoTia.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class GradientColorStack : StackLayout
    {
        public Color StartColor { get; set; } = Config.MainColor;
        public Color EndColor { get; set; } = Config.MainColor;
        public bool VerticalOrientation { get; set; } = true;
        public GradientColorStack()
        {
            // Keeps child views inside the stack's own bounds.
            IsClippedToBounds = true;
        }
    }
}
