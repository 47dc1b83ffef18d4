/*
 * Shows one quiz picture as a stack of layered views: a placeholder text at the bottom, a
 * SkiaSharp canvas that paints the bitmap over the whole area, a hidden answer overlay, a second
 * canvas that paints the same bitmap fitted or filled, and a top grid with an optional info button
 * and description caption. Setting Image decodes the embedded resource into a bitmap field that
 * both paint handlers read. RefreshContent rebuilds the whole view tree each time it runs and
 * replaces the canvas, label and answer-box fields. Those fields exist only after the
 * constructor's first rebuild, and any reference taken from them goes stale on the next one. The
 * SizeChanged handler starts a rebuild once a real width is known.
 */
using System;
using System.IO;
using System.Reflection;
using LannoTia;
using LannoTia.Pages;
using LannoTia.Tools;
using LannoTia.Views;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace QuizGenerator02.SolmeLia
{
    public class RSQuizImageView : ContentView, Views.IAnswerInterface
    {
        private string infoUrl;
        /// <summary>
        /// Read when RefreshContent decides whether to build the info button, and again when that
        /// button is clicked; setting it does not rebuild the view by itself.
        /// </summary>
        public string InfoUrl
        {
            get => infoUrl;
            set => infoUrl = value;
        }

        private string infoUrlTitle;
        public string InfoUrlTitle
        {
            get => infoUrlTitle;
            set => infoUrlTitle = value;
        }

        private string description;
        /// <summary>
        /// Takes effect only on the next RefreshContent, where a non-empty value adds a caption
        /// over a white fade at the bottom.
        /// </summary>
        public string Description
        {
            get => description;
            set => description = value;
        }

        /// <summary>
        /// Chooses how the foreground canvas scales the bitmap: true covers the whole surface and
        /// crops the overflow, false fits the bitmap inside and leaves margins.
        /// </summary>
        public bool Fill { get; set; }

        /// <summary>
        /// Static, so every instance shares it; true gives black placeholder text on a white
        /// backdrop, false gives white text on black.
        /// </summary>
        static bool white = true;

        string shortText = "";
        public string ShortText
        {
            get => shortText;
            set
            {
                shortText = value;
                PlaceHolderLabel.Text = value;
                PlaceHolderLabel.IsVisible = true;
                // RefreshContent builds a new label from shortText, so the field has to be
                // assigned first; the new label takes its visibility from Image and onlyText, not
                // from the line above.
                RefreshContent();
                InvalidateLayout();
            }
        }

        private Xamarin.Forms.ImageSource imageSource;
        /// <summary>
        /// Filled by the Image setter from the same embedded resource; the canvases paint from
        /// resourceBitmap, not from this source.
        /// </summary>
        public Xamarin.Forms.ImageSource ImageSource { get => imageSource; set => imageSource = value; }

        /// <summary>
        /// Returns the overlay that exists right now; RefreshContent replaces AnswerBox, so a
        /// reference taken before a rebuild no longer points at the shown overlay.
        /// </summary>
        public Xamarin.Forms.View ColorBackground => AnswerBox;

        /// <summary>
        /// Only hides the overlay; every rebuild also creates it hidden and fully transparent.
        /// </summary>
        public void Reset()
        {
            AnswerBox.IsVisible = false;
        }

        private StackLayout AnswerBox;
        /// <summary>
        /// Acts on the current background canvas only; the next RefreshContent sets its visibility
        /// again from onlyText.
        /// </summary>
        public bool BGIsVisible
        {
            get => ImageViewBg.IsVisible;
            set => ImageViewBg.IsVisible = value;
        }

        SKCanvasView ImageViewBg;

        SKCanvasView ImageView;

        /// <summary>
        /// Last known size; RefreshContent copies Width and Height into these fields and uses them
        /// as size requests for every layer.
        /// </summary>
        double width, height;
        private StackLayout PlaceHolderStackLayout;

        /// <summary>
        /// Rebuilds first so every view field exists before any property setter uses it.
        /// </summary>
        public RSQuizImageView()
        {
            RefreshContent();

            // The real width and height are not known until the size changes,
            // so we capture the dimensions and refresh the content.
            SizeChanged += (object o, EventArgs eventArg) =>
            {
                var view = (RSQuizImageView)o;

                var w = view.Width;
                var h = view.Height;

                // Only a change to a positive width triggers a rebuild; a change in height alone
                // is ignored, and RefreshContent reads Width and Height again itself.
                if (width != w && w > 0)
                {
                    width = w;
                    height = h;
                    RefreshContent();
                }

                return;
            };

        }

        /// <summary>
        /// Decoded picture that both paint handlers read; while it is null they draw nothing.
        /// </summary>
        SKBitmap resourceBitmap;
        /// <summary>
        /// Set by the Image setter; when true the foreground is blurred and the background blur is
        /// switched off.
        /// </summary>
        bool blur = false;

        string resourceID;

        /// <summary>
        /// Registered under the name Image with an empty default and a change callback that does
        /// nothing; the Image property below keeps its value in resourceID, not in this bindable
        /// property.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create("Image", typeof(string), typeof(RSQuizImageView),
                string.Empty, BindingMode.OneWay, null, null, (b, ov, nv) => { });
        /// <summary>
        /// The getter returns the resource id, which is null while no image is set; RefreshContent
        /// uses that null to decide whether the placeholder shows.
        /// </summary>
        public string Image
        {
            private get => resourceID;
            set
            {
                // An empty value clears the picture and hides the current canvases without a
                // rebuild.
                if (string.IsNullOrEmpty(value))
                {
                    ImageViewBg.IsVisible = false;
                    ImageView.IsVisible = false;
                    resourceID = null;
                    resourceBitmap = null;
                }
                else
                {
                    // The entity id is the resource name with its prefix and extension removed, so
                    // QuizData.Data.imgLion.jpg looks up Lion.
                    Structure.Entity entity = Structure.Entity.GetEntityById(
                            value.Replace("QuizData.Data.img", "").Replace(".jpg", "")
                    );
                    // The && binds tighter than ||, so the picture is blurred when it shows a
                    // human while the preview preference is on, or whenever the entity asks for
                    // blur.
                    blur = entity.IsHuman && RSPrefs.Preview.Get() || entity.BlurImage;

                    ImageViewBg.IsVisible = true;
                    ImageView.IsVisible = true;

                    // The image source and the bitmap both come from the manifest resources of the
                    // assembly that defines QuizData.
                    imageSource = ImageSource.FromResource(value, new QuizData.QuizData().GetType().GetTypeInfo().Assembly);

                    resourceID = value;
                    using (Stream stream = new QuizData.QuizData().GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceID))
                    {
                        // A null stream means no resource has that name, and the bitmap then keeps
                        // whatever it held before.
                        if (stream != null)
                        {
                            resourceBitmap = SKBitmap.Decode(stream);
                        }

                    }
                    // The rebuild creates new canvases that paint the new bitmap; the visibility
                    // set above applies only to the canvases being replaced.
                    RefreshContent();
                }
                OnPropertyChanged(nameof(Image));
            }
        }

        private bool onlyText = false;
        /// <summary>
        /// Text-only mode hides both canvases and shows the placeholder; onlyText keeps that choice
        /// across later rebuilds.
        /// </summary>
        public bool OnlyText
        {
            get => onlyText;
            set
            {
                onlyText = value;
                ImageViewBg.IsVisible = !value;
                ImageView.IsVisible = !value;
                PlaceHolderLabel.IsVisible = value;
                RefreshContent();
            }
        }

        Label PlaceHolderLabel;

        /// <summary>
        /// Builds a new set of layers and swaps it in as Content on the main thread. Each call
        /// creates new canvases, a new placeholder label and a new answer box, overwrites their
        /// fields and attaches the paint handlers to the new canvases. Every layer's size request
        /// comes from the current Width and Height, which are not real before the first layout; the
        /// SizeChanged handler rebuilds once they are.
        /// </summary>
        private void RefreshContent()
        {
            InvalidateLayout();
            InvalidateMeasure();

            height = Height;
            width = Width;

            StackLayout infoBox;
            Xamarin.Forms.View bottomBox;
            ContentView downLabeClipToBounds;

            // Without an info URL the grid's first child is an empty filler; with one, it holds a
            // round, half-transparent button in the main colour, aligned to the end.
            if (string.IsNullOrEmpty(InfoUrl))
            {
				PlaceHolderStackLayout = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
            }
            else
            {

				Button infoButton1 = new Button
				{
					BackgroundColor = new Color(LannoTia.Tools.Config.MainColor.R, LannoTia.Tools.Config.MainColor.G, LannoTia.Tools.Config.MainColor.B, 0.5),
					TextColor = Color.White,
					Text = "©",
					CornerRadius = 25,
					HorizontalOptions = LayoutOptions.End,
					HeightRequest = 50,
					WidthRequest = 50,
					FontSize = 15,
					FontAttributes = FontAttributes.Bold,
					Margin = new Thickness(25),
				};
				Button infoButton = infoButton1;

				PlaceHolderStackLayout = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HeightRequest = height,
					WidthRequest = width,
					Children = { infoButton },
				};

				// The handler reads InfoUrl and infoUrlTitle when the button is clicked, so later
				// changes to them reach an existing button.
				infoButton.Clicked += (object sender, EventArgs e) =>
				{
					WebViewPage _webViewPage = new WebViewPage(
							this.InfoUrl, 1, infoUrlTitle);
					this.Navigation.PushAsync(_webViewPage);
				};
			}

			Grid _grid = new Grid();

            // A description adds three layers anchored to the bottom: a white band 40 high, above
            // it a gradient 10 high fading from transparent to white, and the caption 50 high
            // drawn over both.
            if (!string.IsNullOrEmpty(description))
            {
				Label label1 = new Label
				{
					Text = description,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.End,
					FontSize = 15,
					HeightRequest = 50,
					FontAttributes = FontAttributes.Bold,
					TextColor = Color.Black,
					Margin = new Thickness(10)
				};
				Label label = label1;

				infoBox = new StackLayout
				{
					VerticalOptions = LayoutOptions.End,
					HeightRequest = 50,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = Color.Transparent,
					Children = { label }
				};

				bottomBox = new GradientColorStack
				{
					StartColor = Color.Transparent,
					EndColor = Color.White,
					Margin = new Thickness(0, 0, 0, 40),
					HeightRequest = 10,
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOrientation = true,
					Opacity = 0.9,
					IsClippedToBounds = true,
				};

				downLabeClipToBounds = new ContentView
				{
					BackgroundColor = Color.White,
					HeightRequest = 40,
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Opacity = 0.9
				};
            }
            else
            {
                // Empty views take the same places, so the grid's child list is built the same way
                // in both cases.
                infoBox = new StackLayout();
                bottomBox = new ContentView();
                downLabeClipToBounds = new ContentView();
            }

            Grid bottoms = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = height,
                WidthRequest = width,
                Children = { PlaceHolderStackLayout, downLabeClipToBounds, bottomBox, infoBox }
            };

            _grid = bottoms;
			ImageViewBg = new SKCanvasView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = height,
				WidthRequest = width,
			};
            ImageViewBg.PaintSurface += OnCanvasViewPaintSurfaceBG;

            ImageView = new SKCanvasView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = height,
                WidthRequest = width,
            };
            ImageView.PaintSurface += OnCanvasViewPaintSurface;

            // The font size is one fifth of the width, e.g. 60 for a view 300 wide.
            PlaceHolderLabel = new Label
            {
                Text = ShortText,
                TextColor = white ? Color.Black : Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = width / 5,
                FontAttributes = FontAttributes.Bold
            };

            StackLayout phldr = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = height,
                WidthRequest = width,
                Children = { PlaceHolderLabel },
            };

            // Placeholder shows while no image resource has been set, and in text-only mode, which
            // hides the pictures.
            PlaceHolderLabel.IsVisible = Image == null || onlyText;
            ImageViewBg.IsVisible = !onlyText;
            ImageView.IsVisible = !onlyText;

            // The answer overlay starts hidden and fully transparent; callers reach it through
            // ColorBackground and Reset.
            AnswerBox = new StackLayout
            {
                Opacity = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = height,
                WidthRequest = width
            };
            AnswerBox.IsVisible = false;

            HeightRequest = height;
            WidthRequest = width;

            // Later children draw on top: placeholder, background canvas, answer overlay,
            // foreground canvas, then the button and caption grid, so the overlay lies above the
            // background picture but below the foreground one.
            AbsoluteLayout all = new AbsoluteLayout
            {
                BackgroundColor = white ? Color.White : Color.Black,
                Children = { phldr, ImageViewBg, AnswerBox, ImageView, _grid },
            };

            // Content is swapped on the main thread, so the new layers appear only after this
            // method has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                Content = all;
            });

            return;
        }

        /// <summary>
        /// Draws the bitmap centred on a transparent surface, so the background canvas shows
        /// through any margins.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (resourceBitmap == null)
            {
                return;
            }

            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            canvas.Clear(SKColors.Transparent);

            using (var paint = new SKPaint())
            {
                // Blur with sigma 15 in both directions when the picture must be blurred.
                if (blur)
                    paint.ImageFilter = SKImageFilter.CreateBlur(15, 15);

                int w = info.Width;
                int h = info.Height;

                double ratioSurface = (double)info.Height / (double)info.Width;
                double ratioBitmap = (double)resourceBitmap.Height / (double)resourceBitmap.Width;

                // Example with a 400x300 surface and a 200x300 bitmap, ratios 0.75 and 1.5: with
                // Fill, scale 400/200 = 2 gives h = 600 and rect (0, -150, 400, 450), which crops
                // top and bottom; without Fill, scale 300/300 = 1 gives w = 200 and rect (100, 0,
                // 300, 300).
                if (Fill)
                {
                    if (ratioSurface < ratioBitmap)
                    {
                        // Width
                        double scale = (double)info.Width / (double)resourceBitmap.Width;
                        h = (int)(resourceBitmap.Height * scale);
                    }
                    else
                    {
                        // Height
                        double scale = (double)info.Height / resourceBitmap.Height;
                        w = (int)(resourceBitmap.Width * scale);
                    }
                }
                else
                {
                    if (ratioSurface < ratioBitmap)
                    {
                        // Height
                        double scale = (double)info.Height / resourceBitmap.Height;
                        w = (int)(resourceBitmap.Width * scale);
                    }
                    else
                    {
                        // Width
                        double scale = (double)info.Width / (double)resourceBitmap.Width;
                        h = (int)(resourceBitmap.Height * scale);
                    }
                }

                // The margins are negative when the scaled bitmap overflows, which splits the
                // overflow evenly between both sides.
                float h_margin = (info.Width - w) / 2f;
                float v_margin = (info.Height - h) / 2f;

                var rect = new SKRect(h_margin, v_margin, w + h_margin, h + v_margin);

                canvas.DrawBitmap(resourceBitmap, rect, paint);


            }
        }

        /// <summary>
        /// Paints the same bitmap over the whole surface on white, as a cover image behind the
        /// foreground; it gets a sigma 30 blur only when the foreground is not blurred.
        /// </summary>
        void OnCanvasViewPaintSurfaceBG(object sender, SKPaintSurfaceEventArgs args)
        {
            if (resourceBitmap == null)
            {
                return;
            }

            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            canvas.Clear(SKColors.White);

            using (var paint = new SKPaint())
            {
                if (!blur)
                    paint.ImageFilter = SKImageFilter.CreateBlur(30, 30);

                // Bildhöhe übersteigt Bildbreite => Breitenausrichtung
                int Width;
                int Height;
                // E.g. a 200x300 bitmap on a 400x300 surface matches width 400 and gets height
                // 600; a 300x200 bitmap matches height 300 and gets width 450.
                if (resourceBitmap.Height > resourceBitmap.Width)
                {
                    Width = info.Width;
                    double bitmapFactor = (double)info.Width / (double)resourceBitmap.Width;
                    Height = (int)(resourceBitmap.Height * bitmapFactor);
                }
                else // Höhenausrichtung
                {
                    Height = info.Height;
                    double bitmapFactor = (double)info.Height / (double)resourceBitmap.Height;
                    Width = (int)(resourceBitmap.Width * bitmapFactor);
                }

                // Raising only one side does not keep the aspect ratio: a 300x200 bitmap on a
                // 1000x300 surface has its width of 450 raised to 1000 and is stretched sideways.
                if (Height < info.Height)
                {
                    // Höhe zu Gering
                    Height = info.Height;
                }

                if (Width < info.Width)
                {
                    // Breite zu Gering
                    Width = info.Width;
                }

                // Negative offsets centre the oversized rect, e.g. width 450 on a 400 surface
                // gives -25; the int cast truncates toward zero.
                int overdraw_X = -(int)(((double)Width - (double)info.Width) / 2f);
                int overdraw_Y = -(int)(((double)Height - (double)info.Height) / 2f);

                var rect = new SKRect(overdraw_X, overdraw_Y, Width + overdraw_X, Height + overdraw_Y);
                canvas.DrawBitmap(resourceBitmap, rect, paint);
            }
        }
    }
}
