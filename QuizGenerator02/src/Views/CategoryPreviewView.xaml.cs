/*
 * Builds one tile that previews a category: up to two images named from the Ids of FirstE and
 * SecondE, a label with the category's name and entity count, and a height fixed at a quarter of
 * the display's shorter side. When enabled, tapping pushes a CategoriesPage for the category. When
 * not enabled, tapping calls ShowAd on the given page with the exclusive-mode message, and the
 * tile is greyed out.
 */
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
			// A null entity hides its image slot; otherwise the name is built from the Id, e.g. Id
			// 7 gives "QuizData.Data.img7.jpg".
			if (cat.FirstE == null) MainRsImageView.IsVisible = false;
			else MainRsImageView.Image = "QuizData.Data.img" + cat.FirstE.Id + ".jpg";

			if (cat.SecondE == null) MainRsImageView2.IsVisible = false;
			else MainRsImageView2.Image = "QuizData.Data.img" + cat.SecondE.Id + ".jpg";		

			// Created once here, so every enabled tap pushes this same page instance.
			var categoriesPage = new Pages.CategoriesPage(cat);
			MainButton.Released += (s, e) =>
			{
				if(enabled) Navigation.PushAsync(categoriesPage, false);
				else page.ShowAd(()=>{}, ()=>{}, Translator.Dic.OnlyAvailableInExclusiveMode, Translator.Dic.OK, false, null, null, "#ffffff", null, "", "");
			};
			MainButton.Pressed += (s, e) => { if (enabled) Animations.ClickAnimation(MainGrid); };

			double size = DeviceDisplay.MainDisplayInfo.Width;
			double height = DeviceDisplay.MainDisplayInfo.Height;
			// Using the shorter side keeps the tile size the same in portrait and landscape.
			size = size < height ? size : height;
			// Converts pixels to device-independent units, e.g. 1080x1920 at density 3 gives 1080
			// / 3 / 4 = 90.
			double tileSize = size / DeviceDisplay.MainDisplayInfo.Density / 4;
			MainAbsoluteLayout.HeightRequest = tileSize;
			MainAbsoluteLayout.MinimumHeightRequest= tileSize;
			MainRsImageView.HeightRequest = tileSize;
			MainRsImageView.MinimumHeightRequest = tileSize;
			MainRsImageView2.HeightRequest = tileSize;
			MainRsImageView2.MinimumHeightRequest = tileSize;
			MainGrid.MinimumHeightRequest = tileSize;
			MainGrid.HeightRequest = tileSize;
			// For example "Animals (12)", with the exclusive-only note added on a second line when
			// not enabled.
			NameLabel.Text = cat.Name + " (" + cat.Entities.Count + ")" + (enabled ? "" : "\n" + Translator.Dic.ExclusiveOnly);
			if (!enabled) MainGrid.BackgroundColor = Color.LightGray;

			InvalidateLayout();
		}
		
	}
}
