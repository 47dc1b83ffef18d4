using System;
using LannoTia;
using LannoTia.Tools;
using LannoTia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.RSPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RankPage : ContentPage
	{
		public RankPage()
		{
			InitializeComponent();
			Title = TranslatorLibrary.Translator.Dic.Loading + "...";
			MainScrollView.IsVisible = true;
			SecondViewStack.IsVisible = false;
			RankListStackLayout.IsVisible = false;
			try
			{
				// Fixes the starting opacity so the first fade from a button starts from a known
				// state.
				MainScrollView.FadeTo(1, 0);
				SecondViewStack.FadeTo(0, 1);
				RankListStackLayout.FadeTo(0, 1);
			}
			catch (Exception) { }
			var deviceDisplay = DeviceDisplay.MainDisplayInfo;
			var width = deviceDisplay.Width;
			var height = deviceDisplay.Height;
		}
		private QuizGenerator02.Structure.Entity oldRank = null;
		private float oldRankPercent = 0;
		private float oldLevelPercent = 0;
		private float oldPointPercent = 0;
		private bool isInit = false;
		private string title;
		/// <summary>
		/// Runs on every appearance; Init only redoes the rank header when the current rank entity
		/// has changed, and wires the button handlers only once.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			Init();
		}
		uint FADETIME = 150;

		private void Init()
		{
			AwardsButton.SubText = "7";
			RankListButton.SubText = "23";


			// Rebuilds the image, description and preview only when the current rank entity has
			// changed since the last build.
			if (oldRank == null || oldRank != QuizGenerator02.Structure.Rank.CurrentRankEntity)
			{
				string localTitle = LannoTia.Tools.Config.ShortAppName + "-" + QuizGenerator02.Structure.Rank.CurrentRankEntity.GetLabel();
				title = localTitle;
				MainImageView.Image = "QuizData.Data.img" + QuizGenerator02.Structure.Rank.CurrentRankEntity.Id + ".jpg";
				MainImageView.InfoUrl = QuizGenerator02.Structure.Rank.CurrentRankEntity.ImageURL;
				MainImageView.InfoUrlTitle = QuizGenerator02.Structure.Rank.CurrentRankEntity.GetLabel() + " - Source";
				MainImageView.ShortText = QuizGenerator02.Structure.Rank.CurrentRankEntity.getShortLabel();

				{
					MainImageView.Description = LannoTia.Tools.Config.YourRank + localTitle;
				}

				oldRank = QuizGenerator02.Structure.Rank.CurrentRankEntity;

				var ElementPreview = new QuizGenerator02.Views.ElementPreviewView(QuizGenerator02.Structure.Rank.CurrentRankEntity, true, false, localTitle);
				ElementPreview.HeightRequest = 100;
				ElementPreview.MinimumHeightRequest = 100;
				ElementPreviewViewStack.Children.Clear();
				ElementPreviewViewStack.Children.Insert(0, ElementPreview);

			}

			// Handlers must be attached once only, because a second subscription would run each
			// view switch twice on every tap.
			if (!isInit)
			{
				EntriesListView.ItemsSource = QuizGenerator02.Structure.Rank.OldRanks;

				RankButton.ActionClick += delegate
				{
					RankButtonClick();
					Title = title;
				};
				AwardsButton.ActionClick += delegate
				{
					AwardsButtonClick();

					Title = "Awards";
				};
				RankListButton.ActionClick += delegate
				{
					RankListClick();
					Title = "old Ranks";
				};
				WikiButton.Type = LannoTia.ActionButton.Wiki;
				WikiButton.ActionClick += delegate
				{
					RSDetailPage page = new RSDetailPage();
					page.DetailEntity = QuizGenerator02.Structure.Rank.CurrentRankEntity;
					Navigation.PushAsync(page);
				};
				isInit = true;
			}

			// Star widths are relative, so a fraction like 3 of 10 ranks gives columns of 0.3 and
			// 0.7.
			float percent1 = (float)QuizGenerator02.Structure.Rank.CurrentRank / (float)QuizGenerator02.Structure.Rank.MaxRank;
			if (percent1 != oldRankPercent)
			{
				oldRankPercent = percent1;
				RankGrid.ColumnDefinitions[0].Width = new GridLength(percent1, GridUnitType.Star);
				RankGrid.ColumnDefinitions[1].Width = new GridLength(1 - percent1, GridUnitType.Star); ;
			}
			float percent2 = (float)QuizGenerator02.Structure.Rank.CurrentLevel / (float)QuizGenerator02.Structure.Rank.MaxLevel;
			if (percent2 != oldLevelPercent)
			{
				LevelGrid.ColumnDefinitions[0].Width = new GridLength(percent2, GridUnitType.Star);
				LevelGrid.ColumnDefinitions[1].Width = new GridLength(1 - percent2, GridUnitType.Star); ;
			}
			float percent3 = (float)QuizGenerator02.Structure.Rank.CurrentPoints / (float)QuizGenerator02.Structure.Rank.MaxPoints;
			if (oldPointPercent != percent3)
			{
				// The middle column is the share still needed to reach the next level, e.g.
				// current 40, next 60, max 200 gives 0.2, 0.1 and 0.7 for the three columns.
				float percent4 = (float)(QuizGenerator02.Structure.Rank.NextLevelPoints - QuizGenerator02.Structure.Rank.CurrentPoints) / (float)QuizGenerator02.Structure.Rank.MaxPoints;
				PointGrid.ColumnDefinitions[0].Width = new GridLength(percent3, GridUnitType.Star);
				PointGrid.ColumnDefinitions[1].Width = new GridLength(percent4, GridUnitType.Star);
				// The third column takes what is left so the three star widths add up to 1.
				PointGrid.ColumnDefinitions[2].Width = new GridLength(1 - percent3 - percent4, GridUnitType.Star);
				oldPointPercent = percent3;
			}
			// Restores the rank title after each appearance, whichever view was shown before.
			Title = title;

			isInit = true;
		}
		public void Click(object Sender, EventArgs args)
		{
			Button SenderButton = (Button)Sender;
			string txt = SenderButton.Text;
			RSDetailPage page = new RSDetailPage();

			// The button text must equal a rank Id; Find returns null when no rank in OldRanks
			// matches.
			QuizGenerator02.Structure.Entity entity = QuizGenerator02.Structure.Rank.OldRanks.Find(rank => rank.Id == txt);
			page.DetailEntity = entity;
			Navigation.PushAsync(page);
		}
		public async void Press(object Sender, EventArgs args)
		{
			Button SenderButton = (Button)Sender;
			Animations.ClickAnimation((View)SenderButton.ParentView);
		}
		private async void AwardsButtonClick()
		{
			RankButton.Opacity = 0.5;
			AwardsButton.Opacity = 1;
			RankListButton.Opacity = 0.5;
			// The target view is made visible before fading in, otherwise the fade would not be
			// seen.
			SecondViewStack.IsVisible = true;

			// The fades run together and only the last one is awaited; all use the same duration,
			// so hiding after it happens once all three have ended.
			MainScrollView.FadeTo(0, FADETIME);
			SecondViewStack.FadeTo(1, FADETIME);
			await RankListStackLayout.FadeTo(0, FADETIME);
			MainScrollView.IsVisible = false;
			RankListStackLayout.IsVisible = false;
		}


		private async void RankButtonClick()
		{
			RankButton.Opacity = 1;
			AwardsButton.Opacity = 0.5;
			RankListButton.Opacity = 0.5;
			MainScrollView.IsVisible = true;
			MainScrollView.FadeTo(1, FADETIME);
			SecondViewStack.FadeTo(0, FADETIME);
			await RankListStackLayout.FadeTo(0, FADETIME);
			SecondViewStack.IsVisible = false;
			RankListStackLayout.IsVisible = false;
		}
		private async void RankListClick()
		{
			RankButton.Opacity = 0.5;
			AwardsButton.Opacity = 0.5;
			RankListButton.Opacity = 1;
			RankListStackLayout.IsVisible = true;

			MainScrollView.FadeTo(0, FADETIME);
			SecondViewStack.FadeTo(0, FADETIME);
			await RankListStackLayout.FadeTo(1, FADETIME);
			MainScrollView.IsVisible = false;
			SecondViewStack.IsVisible = false;
		}
	}
}
