using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QuizGenerator02.RSPages
{
    public partial class RankPage : ContentPage
    {
        private sealed partial class cz
        {
            /// <summary>
            /// Builds one row of the rank list and returns its root; each call makes a fresh set of
            /// views, so no view is shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var mainAbsoluteLayout = new AbsoluteLayout();
                var mainGrid = new Grid();
                var nameLabel = new Label();
                var nameDescription = new Label();
                var aliasLabel = new Label();
                var mainButton = new Button();

                var nameScope = new NameScope();
                // Names are registered in a scope of their own per row, so the same names can
                // repeat in every row without clashing.
                NameScope.SetNameScope(mainAbsoluteLayout, nameScope);

                void Register(string name, Element element)
                {
                    ((INameScope)nameScope).RegisterName(name, element);
                    // A StyleId set elsewhere is kept; only an unset one takes the registered
                    // name.
                    if (element.StyleId == null)
                        element.StyleId = name;
                }

                Register("MainAbsoluteLayout", mainAbsoluteLayout);
                Register("MainGrid", mainGrid);
                Register("NameLabel", nameLabel);
                Register("NameDescription", nameDescription);
                Register("AliasLabel", aliasLabel);
                Register("MainButton", mainButton);

                mainAbsoluteLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                mainAbsoluteLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                mainGrid.SetBinding(VisualElement.WidthRequestProperty, "DisplayWidth");
                mainGrid.BackgroundColor = Color.White;
                mainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                mainGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                mainGrid.RowSpacing = 0.0;
                mainGrid.ColumnSpacing = 0.0;
                // Proportional bounds of 0,0,1,1 with AbsoluteLayoutFlags.All make the child fill
                // its parent at any size.
                AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0.0, 0.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
                // Three equal star columns: picture, name and description, alias. With a
                // DisplayWidth of 300 each gets 100.
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // The fixed 130 height request sets the row height, as the text columns only align
                // to the top or center.
                var imageLayout = new AbsoluteLayout
                {
                    BackgroundColor = Color.Black,
                    HeightRequest = 130.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(imageLayout, 0);

                var shortLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 20.0,
                    TextColor = Color.White
                };
                shortLabel.SetBinding(Label.TextProperty, "ShortString");
                AbsoluteLayout.SetLayoutBounds(shortLabel, new Rectangle(0.0, 0.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(shortLabel, AbsoluteLayoutFlags.All);
                imageLayout.Children.Add(shortLabel);

                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                image.SetBinding(Image.SourceProperty, "ImageSource");
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.0, 0.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // The image is added after the short label, so a loaded picture covers the label
                // and the label shows only where the picture leaves space.
                imageLayout.Children.Add(image);
                mainGrid.Children.Add(imageLayout);

                var textStack = new StackLayout
                {
                    Margin = new Thickness(10.0, 10.0, 0.0, 0.0),
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(textStack, 1);

                nameLabel.SetBinding(Label.TextProperty, "SpecialLabel");
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.FontSize = 20.0;
                textStack.Children.Add(nameLabel);

                nameDescription.SetBinding(Label.TextProperty, "Description");
                nameDescription.FontSize = 15.0;
                textStack.Children.Add(nameDescription);
                mainGrid.Children.Add(textStack);

                aliasLabel.Margin = new Thickness(10.0, 0.0, 10.0, 0.0);
                aliasLabel.SetBinding(Label.TextProperty, "Alias");
                Grid.SetColumn(aliasLabel, 2);
                aliasLabel.HorizontalOptions = LayoutOptions.Fill;
                aliasLabel.VerticalOptions = LayoutOptions.Center;
                // Each channel is 136/255, a mid grey for the less important alias.
                aliasLabel.TextColor = new Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1.0);
                aliasLabel.FontSize = 10.0;
                mainGrid.Children.Add(aliasLabel);
                mainAbsoluteLayout.Children.Add(mainGrid);

                // The button text carries the bound Id so the Click and Press handlers can tell
                // which rank was hit; it is drawn fully transparent, so it never shows.
                mainButton.SetBinding(Button.TextProperty, "Id");
                // Alpha 0 on text, background and border keeps the row content visible through the
                // button while it still takes input.
                mainButton.TextColor = new Color(0.0, 0.0, 0.0, 0.0);
                mainButton.BackgroundColor = new Color(0.0, 0.0, 0.0, 0.0);
                mainButton.BorderColor = new Color(0.0, 0.0, 0.0, 0.0);
                AbsoluteLayout.SetLayoutBounds(mainButton, new Rectangle(0.0, 0.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(mainButton, AbsoluteLayoutFlags.All);
                // Handlers are wired to root, so root must be set before this template is loaded
                // or these lines fail.
                mainButton.Clicked += new EventHandler(root.Click);
                mainButton.Pressed += new EventHandler(root.Press);
                // The button is added last so it sits above the grid in the absolute layout and
                // receives taps for the whole row.
                mainAbsoluteLayout.Children.Add(mainButton);

                return mainAbsoluteLayout;
            }
        }
    }
}
