using LannoTia.Views;
using System;


using Xamarin.Essentials;
using LannoTia.Style;
using QuizData;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using LannoTia.Pages;
using Xamarin.Forms.Xaml;
using Ad = Plugin.MtAdmob.Forms.AdView;
using QuizGenerator02.Views;
using LannoTia.Layout;
using LannoTia.Views.Popup;
using Xamarin.Forms;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages\\StartPage.xaml")]
    public partial class StartPage : RSPage
    {
        public StartPage()
		{
		}

		/// <summary>
		/// Each read of this property builds a new Command. The frame's BindingContext must be a
		/// QuestionPageModel, or the cast yields null and reading Question throws.
		/// </summary>
		public Command<GradientFrameStack> ClickedCmd => new((frame) =>
		{
			Navigation.PushSync(new QuestionPage((frame.BindingContext as QuestionPageModel).Question, CarouselQuestions));
		});

		public Command<GradientFrameStack> LongClickedCmd => new((frame) =>
		{
			// In Random mode a long press changes nothing, so a topic's done state can only be
			// toggled in normal mode.
			if(Random)
			{
				return;
			}
			// A long press swaps only between Right and Decide. Any other StateAnswer value is
			// left unchanged.
			if((frame.BindingContext as QuestionPageModel).Decided == StateAnswer.Right)
			{
				(frame.BindingContext as QuestionPageModel).Decided = StateAnswer.Decide;
			}
			else if ((frame.BindingContext as QuestionPageModel).Decided == StateAnswer.Decide)
			{
				(frame.BindingContext as QuestionPageModel).Decided = StateAnswer.Right;
			}
		});

		private void GradientFrameCarousel_Released(View View)
		{
            if(!Random)
            {
                // Outside Random mode a release is ignored while Lock or Common.BackLock is set,
                // so a second release cannot push a second QuestionPage. In Random mode the check
                // is skipped and the push always happens.
                if(Lock || Common.BackLock)
                {
                    return;
                }
            }
            // Lock is set before the push so that later releases are dropped until something
            // clears it again.
            Lock = true;
            Navigation.PushSync(new QuestionPage((View.BindingContext as QuestionPageModel).Question, CarouselQuestions));
        }

        /// <summary>
        /// Builds one carousel card. The back layer holds the picture and a large faded name, and
        /// the front layer holds the name and description. Bindings expect ImageSource, Name,
        /// Description, Position, PositionFast and ImageThemeSource on the item model.
        /// </summary>
        private View CreateQuestionItemView()
        {
            var itemGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 10, 20, 30)
            };

            var frame = new GradientFrameStack
            {
                IsClickable = true,
                EndColor = new Color(1, 1, 1, 0.13333334028720856),
                StartColor = Color.White,
                HasShadow = false,
                CornerRadius = 30f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            frame.Released += GradientFrameCarousel_Released;

            var behindGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backgroundImage = new Image
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            backgroundImage.SetBinding(Image.SourceProperty, "ImageSource");
            behindGrid.Children.Add(backgroundImage);

            var bigNameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Opacity = 0.75,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, -2000, -50),
                FontSize = 180,
                FontAttributes = FontAttributes.Bold,
                MaxLines = 1
            };
            // This is bound to PositionFast rather than Position, so the big name can move at a
            // different rate than the front text.
            bigNameLabel.SetBinding(VisualElement.TranslationXProperty, "PositionFast");
            bigNameLabel.SetBinding(Label.TextProperty, "Name");
            behindGrid.Children.Add(bigNameLabel);

            frame.BehindChildren.Add(behindGrid);

            var beforeGrid = new Grid();
            var textStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 20, 0, 0)
            };

            var nameLabel = new Label
            {
                Margin = new Thickness(24, 12, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap
            };
            nameLabel.SetBinding(VisualElement.TranslationXProperty, "Position");
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            textStack.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(36, 0, 0, 0),
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap
            };
            descriptionLabel.SetBinding(VisualElement.TranslationXProperty, "Position");
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            textStack.Children.Add(descriptionLabel);

            beforeGrid.Children.Add(textStack);
            frame.BeforeChildren.Add(beforeGrid);
            itemGrid.Children.Add(frame);

            var themeImage = new Image
            {
                Margin = new Thickness(0, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 100
            };
            themeImage.SetBinding(VisualElement.TranslationXProperty, "Position");
            themeImage.SetBinding(Image.SourceProperty, "ImageThemeSource");
            itemGrid.Children.Add(themeImage);

            return itemGrid;
        }

		void OnItemCarouselPositionChanged(object sender, EventArgs e)
        {
            // The label moves by half its width for each step of Position. At Position 0 it is
            // shifted right by half its width; at Position 2 it is shifted left by one and a half
            // widths.
            LabelPosition.TranslationX = -(LabelPosition.Width * (CarouselViewQuestions.Position - 0.5));
        }

        public async Task Flip(View frame)
        {
            
            // The fade is not awaited, so it runs alongside the first horizontal flip.
            frame.FadeVerticallyTo(0, 100, null, null,Xamarin.Forms.Easing.SpringOut, 200);
            await frame.FlipHorizontal(40,0.5f,null,null, Easing.SinIn, 250);
            await frame.FlipVertical(70,0,null,null,Easing.SinIn,0);
            // The card stays turned for 200 ms before the return animations begin. Those
            // animations are not awaited, so Flip completes before they finish.
            await Task.Delay(200);

            frame.FlipHorizontal(0,0.5f,null,null,Easing.SpringOut,120);
            frame.FlipVertical(0,0,null,null,Easing.SpringOut,0);
            frame.FadeVerticallyTo(1, 100);
        }


        private void FlypButton_Clicked(View sender)
        {
           // CurrentItem must itself be a View; otherwise null is passed to Flip.
           Flip(CarouselViewQuestions.CurrentItem as View);
        }
    }
}
