/*
 * Label whose paired XAML picks the icon font's name or file path for each platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontAwesomeLabel:Label
    {
        public FontAwesomeLabel()
        {
            // Applies the XAML's FontFamily; without this call the label keeps the default font.
            InitializeComponent();
        }
    }
}
