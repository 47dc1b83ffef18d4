using LannoTia;
using LannoTia.Tools;
using TranslatorLibrary;
using QuizData;
using QuizGenerator02.SolmeLia;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategoryPreviewView : ContentView
	{
		public CategoryPreviewView(LannoTia.Pages.RSPage page,Structure.Category cat,bool enabled)
		{
			InitializeComponent();
			if (cat.FirstE == null) MainRsImageView.IsVisible = false;
			else MainRsImageView.Image = "QuizData.Data.img" + cat.FirstE.Id + ".jpg";

			if (cat.SecondE == null) MainRsImageView2.IsVisible = false;
			else MainRsImageView2.Image = "QuizData.Data.img" + cat.SecondE.Id + ".jpg";		

			var page2 = new Pages.CategoriesPage(cat);
			MainButton.Released += (s, e) =>
			{
				if(enabled) Navigation.PushAsync(page2, false);
				else page.ShowAd(()=>{}, ()=>{}, Translator.Dic.OnlyAvailableInExclusiveMode, Translator.Dic.OK, false, null, null, "#ffffff", null, "", "");
			};
			MainButton.Pressed += (s, e) => { if (enabled) Animations.ClickAnimation(MainGrid); };

			double size = DeviceDisplay.MainDisplayInfo.Width;
			double size2 = DeviceDisplay.MainDisplayInfo.Height;
			size = size < size2 ? size : size2;
			double s2 = size / DeviceDisplay.MainDisplayInfo.Density / 4;
			MainAbsoluteLayout.HeightRequest = s2;
			MainAbsoluteLayout.MinimumHeightRequest= s2;
			MainRsImageView.HeightRequest = s2;
			MainRsImageView.MinimumHeightRequest = s2;
			MainRsImageView2.HeightRequest = s2;
			MainRsImageView2.MinimumHeightRequest = s2;
			MainGrid.MinimumHeightRequest = s2;
			MainGrid.HeightRequest = s2;
			NameLabel.Text = cat.Name + " (" + cat.Entities.Count + ")" + (enabled ? "" : "\n" + Translator.Dic.ExclusiveOnly);
			if (!enabled) MainGrid.BackgroundColor = Color.LightGray;

			InvalidateLayout();
		}
		
	}
}
