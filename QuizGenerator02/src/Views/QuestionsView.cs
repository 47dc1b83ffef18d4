/*
 * Displays a quiz question as bold, centred text laid over an image view inside a rounded white
 * frame, with a debug label on top when LannoTia.RSPrefs.Debug is set. RefreshContent builds the
 * layout once from the constructor and again on every SizeChanged. Each rebuild creates a new
 * frame and new grids but re-adds the same stored label and image views.
 */
using QuizGenerator02.SolmeLia;
using LannoTia.Views;
using System;

using Xamarin.Forms;

namespace QuizGenerator02.Views
{
    public class QuestionsView : ContentView
    {
        Label questionLabel;
        Label debugLabel;
        public Label QUestionLabel { get { return questionLabel; } }
        /// <summary>
        /// The font size is chosen from the text length before the text is set. For example, 50
        /// characters fails the first test and passes the second, giving 17; 160 or more gives 13.
        /// Length is read first, so value must not be null.
        /// </summary>
        public string QuestionText { private get => questionLabel.Text; set {
                if (value.Length < 40)
                {
                    questionLabel.FontSize = 21;
                }
                else if (value.Length < 80)
                {
                    questionLabel.FontSize = 17;
                }
                else if (value.Length < 160)
                {
                    questionLabel.FontSize = 15;
                }
                else
                {
                    questionLabel.FontSize = 13;
                }
                questionLabel.Text = value; } }

        /// <summary>
        /// The constructor has already created debugLabel, so this can be set even when debug mode
        /// is off. The text is then kept but not shown.
        /// </summary>
        public string DebugText { private get => debugLabel.Text; set => debugLabel.Text = value; }

        public RSQuizImageView rsImageView;
        public SmileyView sv;

        /// <summary>
        /// Content is rebuilt on every size change; questionLabel, rsImageView and debugLabel are
        /// kept, with their text, font size and image.
        /// </summary>
        public QuestionsView()
        {
            RefreshContent();
            SizeChanged += ((object o, EventArgs eventArg) => { RefreshContent(); });
        }

        private void RefreshContent()
        {
            InvalidateMeasure();
            InvalidateLayout();

            if (questionLabel == null)
            {
                questionLabel = new Label
                {
                    TextColor = LannoTia.Tools.Config.MainColor,
                    MaxLines = 15,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#f4ffffff")
                };
            }
            if (rsImageView == null)
                rsImageView = new QuizGenerator02.SolmeLia.RSQuizImageView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

            // The negative margin lets the grid reach past its slot in the frame, and the frame's
            // IsClippedToBounds trims it at the rounded corners.
            Grid grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(-22),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // Both children share cell 0,0, and later children draw on top, so this order puts the
            // question label over the image.
            grid.Children.Add(rsImageView);
            grid.Children.Add(questionLabel);


            if (debugLabel == null)
                debugLabel = new Label { BackgroundColor = Color.FromRgba(1, 1, 1, 0.25), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.Black, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill };
            // The debug label is added last, so it sits over the question, and only while the flag
            // is set.
            if (LannoTia.RSPrefs.Debug)
                grid.Children.Add(debugLabel);

            Frame questionFrame = new Frame { CornerRadius = 20, BackgroundColor = Color.White, Margin = new Thickness(5), HasShadow = true, Padding = new Thickness(0, 0, 0, 20), Content = grid, IsClippedToBounds = true };

            BoxView shadowBV = new BoxView()
            { BackgroundColor = LannoTia.Tools.Config.MainColor };

            // The two equal star rows let shadowBV fill only the top half while the frame spans
            // both rows. The main colour therefore shows through the frame's 5-unit margin only
            // around the upper half.
            Grid g = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            g.Children.Add(shadowBV, 0, 0);
            g.Children.Add(questionFrame, 0, 0);

            Grid.SetRowSpan(questionFrame, 2);

            Content = g;
        }
    }
}
