/*
 * Shows one quiz answer as a pressable Xamarin.Forms view. Assigning ElementEntity copies the
 * entity's label, description and image into the view. ShowImage toggles the image frame and moves
 * the label and colour-layer margins to match. Both label setters pick a font size from the text
 * length and break lines before " & ". Pressing plays a click animation, and releasing raises
 * Released.
 */
using QuizData;
using QuizGenerator02.Structure;
using LannoTia.Tools;
using System;
using System.ComponentModel;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AnswerButton : ContentView, IAnswerInterface
	{
		public delegate void ABDelegate();

		private Entity entity;

		public Entity ElementEntity
		{
			get
			{
				return entity;
			}
			set
			{
				entity = value;
				// The main text must be set before the description, because SubLabelText hides a
				// description the main label already contains.
				MainLabelText = entity.Label;
				SubLabelText = entity.Description;
				// The image source is queued to the main thread, so it may be applied after this
				// setter returns.
				Device.BeginInvokeOnMainThread(delegate
				{
					BGImage.Source = entity.ImageSource;
				});
				ShowImage = !string.IsNullOrEmpty(entity.Image);
				OnPropertyChanged("ElementEntity");
			}
		}

		public string DontShowText { get; set; }

		public bool ShowImage
		{
			private get
			{
				return BGImage.IsVisible;
			}
			set
			{
				ImageFrameStack.IsVisible = (BGImage.IsVisible = (ImageFrame.IsVisible = value));
				// When the image is shown, the labels are indented 73 units on the left.
				LabelsStackLayout.Margin = (ImageFrame.IsVisible ? new Thickness(73.0, 0.0, 0.0, 0.0) : new Thickness(0.0));
				BGImageFG.Margin = (ImageFrame.IsVisible ? new Thickness(24.0, 10.0, 24.0, 10.0) : new Thickness(20.0, 10.0, 20.0, 10.0));
			}
		}

		public string MainLabelText
		{
			private get
			{
				return MainLabel.Text;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					MainLabel.Text = "";
					return;
				}
				// A 75-character text is not under 60 but is under 90, so it gets size 15.
				if (value.Length < 60)
				{
					MainLabel.FontSize = 17.0;
				}
				else if (value.Length < 90)
				{
					MainLabel.FontSize = 15.0;
				}
				else if (value.Length < 190)
				{
					MainLabel.FontSize = 13.0;
				}
				else
				{
					MainLabel.FontSize = 12.0;
				}
				MainLabel.Text = value.Replace(" & ", "\n& ");
			}
		}

		public string SubLabelText
		{
			private get
			{
				return SubLabel.Text;
			}
			set
			{
				// The subtitle is cleared when it is empty, when the main text contains it
				// (ignoring case), or when it contains DontShowText.
				if (string.IsNullOrEmpty(value) || MainLabelText.ToLower().Contains(value.ToLower()) || (!string.IsNullOrEmpty(DontShowText) && value.Contains(DontShowText)))
				{
					SubLabel.Text = "";
					return;
				}
				if (value.Length < 40)
				{
					SubLabel.FontSize = 15.0;
				}
				else if (value.Length < 80)
				{
					SubLabel.FontSize = 13.0;
				}
				else if (value.Length < 160)
				{
					SubLabel.FontSize = 11.0;
				}
				else
				{
					SubLabel.FontSize = 9.0;
				}
				SubLabel.Text = value.Replace(" & ", "\n& ");
			}
		}

		public string Image
		{
			get
			{
				return "";
			}
			set
			{
				// The resource is looked up in the assembly that defines QuizData.QuizData.
				ImageSource source = ImageSource.FromResource(value, new QuizData.QuizData().GetType().GetTypeInfo().Assembly);
				BGImage.Source = source;
				OnPropertyChanged("Image");
			}
		}

		public View ColorBackground
		{
			get
			{
				return BGImageFG;
			}
		}

		public event ABDelegate Released;

		public AnswerButton()
		{
			InitializeComponent();
			MainButton.Released += delegate
			{
				// The null check lets the button be released when no handler is attached.
				this.Released?.Invoke();
			};
			MainButton.Pressed += delegate
			{
				Animations.ClickAnimation(GridWithImage);
			};
		}

		public void Reset()
		{
			BGImage.BackgroundColor = Color.White;
			MainLabelText = "leer";
			SubLabelText = "";
			ColorBackground.BackgroundColor = Color.White;
		}
	}
}
