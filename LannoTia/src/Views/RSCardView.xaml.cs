/*
 * Shows a page whose content comes entirely from its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class RSCardView : ContentPage
	{
		public RSCardView ()
		{
			InitializeComponent ();
		}
	}
}
