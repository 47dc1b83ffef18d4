/*
 * Shows the settings screen by rebuilding its three sections on every appearance. OnAppearing sets
 * the debug section's visibility and hides the exclusive section on iOS. It then clears all three
 * stacks, calls Setting.Init(this) so the lists reflect the current preferences, and adds one view
 * per setting. Exclusive rows are dimmed unless the Exclusive preference is on.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelveVex.Tools;
using TranslatorLibrary;
using LannoTia;
using System.Runtime.CompilerServices;
using System.Linq;
using Plugin.InAppBilling;
using System.Security.Cryptography;

namespace QuizGenerator02.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage {
        /// <summary>
        /// The array is static and shared, so each new page refills it in Language.All order.
        /// </summary>
        private static string[] langs = new string[BelveVex.Tools.Language.All.Count];

        public SettingsPage() {
            InitializeComponent();
			Title = Translator.Dic.Settings;
			var i = 0;
            foreach(var l in BelveVex.Tools.Language.All)
                langs[i++] = l.ShortString;
        }

		protected override async void OnAppearing() {
			DebugStack.IsVisible = System.Diagnostics.Debugger.IsAttached || Setting.forceDebugPosiblity || (bool)RSPrefs.Debug;
			if(Device.RuntimePlatform == "iOS") {
				ExclusiveStack.IsVisible = ExclusiveLabel.IsVisible = false;
			}
			DebugStack.Children.Clear();
			StandardStack.Children.Clear();
			ExclusiveStack.Children.Clear();

            Setting.Init(this);
			foreach(var i in Setting.DebugSettings) {
				DebugStack.Children.Add(i.GetView(false));
			}

			foreach(var i in Setting.StandardSettings) {
				StandardStack.Children.Add(i.GetView(false));
			}

			foreach(var i in Setting.ExclusiveSettings) {
				ExclusiveStack.Children.Add(i.GetView(!(bool)RSPrefs.Exclusive));
			}
		}
	}
}
