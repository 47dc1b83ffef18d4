/*
 * Label whose paired XAML sets the display font, which it picks only on Android.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontBangersLabel : Label
    {
        public FontBangersLabel()
        {
            // Applies the XAML's FontFamily, and only Android gets a font from it.
            InitializeComponent();
        }
    }
}
