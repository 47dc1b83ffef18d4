/*
 * A square icon button whose Type selects both the glyph it shows and the link it builds from
 * Value. Pressing it fires Released, which runs DoAction: DoAction builds the URL with GetUrl,
 * raises ActionClick, and opens the browser only for the Amazon and YouTube types. Amazon first
 * asks for confirmation through the page passed as cp, so that path needs the four-argument
 * constructor.
 */
using System;
using System.Linq;
using LannoTia.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace LannoTia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionButton : ContentView
	{
		public delegate void ActionClickDelegate();
		public event ActionClickDelegate ActionClick;
		public const int TYPE_FACEBOOK = 0;
		public const int TYPE_INSTAGRAM = 1;
		public const int TYPE_GOOGLE = 2;
		public const int TYPE_GOOGLE_IMAGE = 3;
		public const int TYPE_GOOGLE_NEWS = 4;
		public const int TYPE_TWITTER = 5;
		public const int TYPE_WIKI = 6;
		public const int TYPE_COPYRIGHT = 7;
		public const int TYPE_URL = 8;
		public const int TYPE_AMAZON = 9;
		public const int TYPE_YOUTUBE = 10;
		public const int TYPE_DETAIL_PAGE = 11;
		public const int TYPE_INFO = -1;

		public string SubText
		{
			// Setting any text also reveals and enables the secondary label, which stays hidden
			// otherwise.
			set
			{
				FAExtern.Text = value;
				FAExtern.IsVisible = true;
				FAExtern.IsEnabled = true;
			}
		}

		public string TextColor {
            get {
				return textColor;

			}
			set {
				textColor = value;
				// The hex string, for example "#FF0000", colours both the main glyph and the
				// secondary label.
				FALabel.TextColor = FAExtern.TextColor = Color.FromHex(value);
			}
		}
		public double TextSize {
            get {
				return textSize;
			}
			set {
				textSize = value;
				FALabel.FontSize = value;
			}
		}
		private string textColor;
		private double textSize;
		private bool outside = false;
		public int Type {
            get {
				return type;
			}
			set {
				type = value;
				string glyph = "";
				// Only the detail-page, Amazon and YouTube cases also reveal the secondary label,
				// and no case hides it again, so it stays visible after a later type change.
				// Unknown values fall back to a question-mark glyph.
				switch (value) {
					case TYPE_INFO:
						glyph = Tools.FAChars.info;
						break;
					case TYPE_FACEBOOK:
						glyph = Tools.FAChars.users;
						break;
					case TYPE_INSTAGRAM:
						glyph = Tools.FAChars.camera_retro;
						break;
					case TYPE_GOOGLE:
						glyph = Tools.FAChars.globe;
						break;
					case TYPE_GOOGLE_IMAGE:
						glyph = Tools.FAChars.image;
						break;
					case TYPE_GOOGLE_NEWS:
						glyph = Tools.FAChars.newspaper_o;
						break;
					case TYPE_TWITTER:
						glyph = Tools.FAChars.twitter;
						break;
					case TYPE_WIKI:
						glyph = Tools.FAChars.book_reader;
						break;
					case TYPE_COPYRIGHT:
						glyph = Tools.FAChars.copyright;
						break;
					case TYPE_URL:
						glyph = Tools.FAChars.globe;
						break;
					case TYPE_DETAIL_PAGE:
						glyph = Tools.FAChars.lightbulb_o;
						FAExtern.IsVisible = true;
						FAExtern.IsEnabled = true;
						break;
					case TYPE_AMAZON:
						glyph = Tools.FAChars.shopping_cart;
						FAExtern.IsVisible = true;
						FAExtern.IsEnabled = true;
						break;
					case TYPE_YOUTUBE:
						glyph = Tools.FAChars.tv_retro;
						FAExtern.IsVisible = true;
						FAExtern.IsEnabled = true;
						break;
					default:
						glyph = Tools.FAChars.question;
						break;
				}
				FALabel.Text = glyph;
			}
		}
		private int type = TYPE_INFO;

		public string FaChar
        {
            set
            {
				// A null value clears the glyph instead of passing null to the label.
				FALabel?.SetValue(FontAwesomeLabel.TextProperty, value ?? "");
			}
        }
		public string FASubChar
		{
			set
			{
				if (FAExtern != null)
				{
					FAExtern.SetValue(FontAwesomeLabel.TextProperty, value ?? "");
					FAExtern.IsVisible = true;
				}
			}
		}

		private string Value { get; set; }
		ContentPage cp;
		public ActionButton()
		{
			InitializeComponent();
			this.MainButton.Released += (e, v) => DoAction();
		}

		public ActionButton(ContentPage cp, int type, string value, bool outside = false)
		{
			InitializeComponent();
			this.cp = cp;
			Type = type;
			Value = value;
            // The two-argument-free constructor leaves the size to the XAML; this one fixes a 45
            // by 45 square.
            WidthRequest = 45;
            HeightRequest = 45;
			this.MainButton.Released += (e,v) => DoAction();
		}

		public string GetUrl()
		{
			string url = "";
			switch (type)
			{
				case TYPE_FACEBOOK:
					url += "https://www.facebook.com/";
					break;
				case TYPE_INSTAGRAM:
					url += "https://www.instagram.com/";
					break;
				case TYPE_GOOGLE:
					url += "https://www.google." + Config.MainLanguage.Domain + "/search?q=" + System.Web.HttpUtility.UrlEncode(Value);
					break;
				case TYPE_GOOGLE_IMAGE:
					url += "https://www.google." + Config.MainLanguage.Domain + "/search?source=lnms&tbm=isch&q=" + System.Web.HttpUtility.UrlEncode(Value);
					break;
				case TYPE_GOOGLE_NEWS:
					url += "https://www.google." + Config.MainLanguage.Domain + "/search?safe=on&source=lnms&tbm=nws&q=" + System.Web.HttpUtility.UrlEncode(Value);
					break;
				case TYPE_TWITTER:
					url += "https://twitter.com/";
					break;
				case TYPE_WIKI:
					url += Value;
					break;
				case TYPE_AMAZON:
					url +=
					"https://www.amazon.de/gp/search?ie=UTF8&tag=YOUR_AFFILIATE_TAG&linkCode=ur2&camp=1638&creative=6742&index=aps&keywords=" +
					System.Web.HttpUtility.UrlEncode(Value);
					break;
				case TYPE_COPYRIGHT:
					url += Value;
					break;
				case TYPE_URL:
					// Anything already starting with "http" is used unchanged; other text is
					// URL-encoded as a whole.
					url = Value.StartsWith("http") ? Value : System.Web.HttpUtility.UrlEncode(Value);
					break;
				case TYPE_YOUTUBE:
					url += "https://www.youtube.com/results?search_query=" + System.Web.HttpUtility.UrlEncode(Value);
					break;
			}

			return url;
		}
		 
		public async void DoAction()
		{
			var url = GetUrl();
			// ActionClick is raised for every type, before any dialog or browser call.
			ActionClick?.Invoke();
			outside = type == TYPE_AMAZON || type == TYPE_YOUTUBE;

			if (type == TYPE_AMAZON)
			{
				// The stored preference short-circuits the dialog. DisplayAlert returns true for
				// the first button ("close"), so closing gives false here and nothing opens. The
				// second button returns false, the negation gives true, and the choice is stored
				// so the alert is skipped next time.
				var affiliateConfirmed = (bool)RSPrefs.AmazonAffiliateConfiremd ||
						!(await cp.DisplayAlert("Affiliate Link. ",
						"If you buy through this link, we will get a commission from Amazon. For you, the price does not change.", "close", "OK, dont show again. :)"));

				if (affiliateConfirmed)
				{
					RSPrefs.AmazonAffiliateConfiremd.Set(true);
					await Browser.OpenAsync(url);
				}
			} else if (type == TYPE_YOUTUBE)
			{
				await Browser.OpenAsync(url);
			}
		}
    }
}
