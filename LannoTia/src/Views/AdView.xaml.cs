/*
 * Declares an empty Xamarin.Forms view type with only a parameterless constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class AdView : View
    {
        public AdView()
        {
        }
    }
}
