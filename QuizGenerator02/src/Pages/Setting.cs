/*
 * Describes one app preference and renders it as a settings row, and Init fills three static lists
 * of such entries, grouped as debug, standard and exclusive. Each entry wraps an RSPrefs value.
 * GetView picks a Switch for boolean values or a choice button for string values, and writes the
 * user's change straight back into that preference. Init must run with the hosting RSPage before
 * the lists are read, since that page shows the choice dialogs and alerts.
 */
namespace QuizGenerator02.Pages {
	using LannoTia;
	using LannoTia.Pages;
	using static LannoTia.RSPrefs;
	using LannoTia.Tools;
	using LannoTia.Views;
	using BelveVex.Tools;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using TranslatorLibrary;
	using Xamarin.Forms;
	class Setting {
		public static bool forceDebugPosiblity = false;
		public static List<Setting> DebugSettings = new List<Setting>();
		public static List<Setting> StandardSettings = new List<Setting>();
		public static List<Setting> ExclusiveSettings = new List<Setting>();
		bool isToggled;
		string faIcon;
		string title;
		string description;
		RSPrefs.RSValue value;
		Dictionary<string,string> posValues;
		RSPage p;
		Action<object> action;
		long tapped;
		bool impl=true;
		public Setting(RSPage p, RSPrefs.RSValue value, string title, string description, string faIcon, bool impl = true, Dictionary<string,string> posValues = null, Action<object> action = null) {
			this.title = title;
			this.description = description;
			this.faIcon = faIcon;
			this.impl = impl;
			this.value = value;
			this.posValues = posValues;
			this.p = p;
			// A no-op default lets the choice handler call the action without a null check.
			if(action == null)
				action = (o) => { };
			this.action = action;
        }

		public View GetView(bool disabled=false) {
			FontAwesomeLabel icon = new FontAwesomeLabel {
				Text = faIcon,
				TextColor = Config.MainColor,
				FontSize = 25,
				WidthRequest = 50,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment= TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Start
			};
			TapGestureRecognizer tap = new TapGestureRecognizer();
			tap.Tapped += (s, e) => {
				tapped++;
				// The counter is a field, so taps add up across every view built from this entry.
				// The 22nd tap turns the Debug preference on and resets the count, so another 22
				// taps are needed to trigger it again.
				if(tapped>21) {
					Debug.Set(true);
					tapped = 0;
                }
			};
			icon.GestureRecognizers.Add(tap);
			StackLayout txt = new StackLayout {
				Orientation= StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions= LayoutOptions.Center,
				Children= {
					new Label {
						// Entries not yet implemented get a coming-soon suffix, and their control
						// is disabled and the row dimmed below.
						Text = title + (impl?"":" ("+Translator.Dic.ComingSoon+")"),
						Margin = new Thickness(4,12,4,0),
						FontSize = 20,
						FontAttributes= FontAttributes.Bold,
						TextColor = Color.Black
					},
					new Label {
						Text = description,
						Margin = new Thickness(12,1,0,0),
						FontSize = 15,
						TextColor = Color.DarkGray,
						HorizontalOptions = LayoutOptions.FillAndExpand
					}
				}
			};
			// An empty Frame stays as the control when the value is neither RSBool nor RSString,
			// including a null value.
			View v = new Frame();
			if (typeof(RSBool).IsInstanceOfType(value)) {
				Switch s = new Switch() {
					IsEnabled = impl,
					IsToggled = (RSBool)value,
					VerticalOptions = LayoutOptions.Center
				};
				s.Toggled += (a, b) => {
					((RSBool)value).Set(b.Value);
				};
				v = s;
			}else if(typeof(RSString).IsInstanceOfType(value)){
				Button b = new Button {
					IsEnabled = impl,
					Text = (RSString)value,
					VerticalOptions = LayoutOptions.Center
				};
				b.Released += async (a, c) => {
					// The dialog lists posValues, and its result is used as a key, so the button
					// then shows the matching description. For example, choosing key "#0000ff"
					// stores that key and shows "Blue".
					string chosen = await p.ShowChooseDialog(title, posValues, Translator.Dic.Cancel);
					p.PopupContentVisible = false;
					// A null or empty result leaves the preference, the button text and the action
					// untouched.
					if (!string.IsNullOrEmpty(chosen)) {
						((RSString)value).Set(chosen);
						b.Text = posValues[chosen];
						action(chosen);
						// The new value is already stored at this point; the alert only asks the
						// user to restart.
						await p.DisplayAlert(Translator.Dic.Info, Translator.Dic.YouHaveToRestart, Translator.Dic.OK);
					}
				};
				v = b;
			}
			StackLayout sl = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Children = { icon,txt,v }
			};
			if (disabled || !impl)
				sl.Opacity = .25;
			return sl;
		}

		public static void Init(RSPage p) {
			Dictionary<string, string> langs = new Dictionary<string, string>();
			foreach (Language l in Language.All) {
				// Dictionary.Add throws if two languages share a short string.
				langs.Add(l.ShortString, l.Description);
			}
			Dictionary<string, string> colors = new Dictionary<string, string>();
			// Under the key Current, the dialog shows the stored colour value itself as the
			// description.
			colors.Add("Current", RSPrefs.AppColor.Get());
			colors.Add("#ff0000", "Red");
			colors.Add("#00ff00", "Green");
			colors.Add("#0000ff", "Blue");


			// Each list is replaced rather than appended to, so calling Init again does not
			// duplicate entries.
			DebugSettings = new List<Setting>();
			// The debug toggle appears when debug mode is on or forced, while the other debug
			// entries need debug mode itself.
			if (RSPrefs.Debug || forceDebugPosiblity)
				DebugSettings.Add(new Setting(p, RSPrefs.Debug, "DebugModus", "DeveloperModus DebugOnly", FAChars.bug));
			if (RSPrefs.Debug) {
				DebugSettings.Add(new Setting(p, RSPrefs.ShowSmiley, "ShowSmiley", "ShowSmiley DebugOnly", FAChars.smile_o, RSPrefs.Debug));
				DebugSettings.Add(new Setting(p, RSPrefs.Preview, "PreviewModus", "PreviewModus DebugOnly", FAChars.picture_o, RSPrefs.Debug));
			}
			StandardSettings = new List<Setting>() {
				new Setting(p, RSPrefs.CurrentLanguage,Translator.Dic.Language+" (Language)",Config.MainLanguage.LongString+" (App language)", FAChars.language,true,langs, (s)=> { TranslationResource.DicSettings.Init(); Config.Init();}),
				new Setting(p, RSPrefs.Sound,Translator.Dic.Sound, Translator.Dic.EnableAppSound, FAChars.volume_up),
				new Setting(p, RSPrefs.Vibration,Translator.Dic.Vibration, "", FAChars.certificate)
			};
			// Dark mode, export, font and colour are marked unimplemented. The two hardcore
			// toggles are usable only if debug mode was on when Init ran.
			ExclusiveSettings = new List<Setting>() {
				new Setting(p, RSPrefs.DarkMode,Translator.Dic.DarkModeSheme, Translator.Dic.DarkModeShemeDescription, FAChars.moon_o,false),
				new Setting(p, RSPrefs.GiphyHardcore, Translator.Dic.GiphyHardcore, Translator.Dic.GiphyHardcoreDescription,FAChars.smile_o, RSPrefs.Debug),
				new Setting(p, RSPrefs.TTSHardcore, Translator.Dic.TTSHardcore, Translator.Dic.TTSHardcoreDescription, FAChars.comment, RSPrefs.Debug),
				new Setting(p, RSPrefs.Save,Translator.Dic.Export, Translator.Dic.ExportDescription, FAChars.save,false),
				new Setting(p, RSPrefs.Font,Translator.Dic.Font, Translator.Dic.FontDescription, FAChars.font,false),
				new Setting(p, RSPrefs.AppColor,Translator.Dic.Color, Translator.Dic.ColorDescription, FAChars.palette, false, colors,(s)=>Config.SetColor((string)s))
			};
		}
	}

}
