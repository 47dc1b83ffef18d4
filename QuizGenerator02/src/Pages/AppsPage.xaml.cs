/*
 * Lists other apps and opens an app's store page when its button is clicked. The constructor loads
 * all apps asynchronously, filters them and binds them to MainListView. Click reads the app id
 * from the button's text, and Press animates the button's parent.
 */
using LannoTia.Tools;
using LannoTia.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;


namespace QuizGenerator02.Pages
{
using App = QuizGenerator02.Tools.App;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppsPage : ContentPage
    {
        public AppsPage()
        {
            InitializeComponent();

            // The continuation runs on the UI synchronization context, so ItemsSource is set on
            // the UI thread.
            App.GetAllAppsAndInit().ContinueWith(async task =>
            {
                // Ids are normalized to dots before being compared with the package name, which
                // leaves the running app out; off Android, apps with empty Ids are dropped too.
                List<App> selectedApps = (await task).Where(a => a.Id.Replace("/", ".").Replace("\\", ".") != Tools.PlatformTools.PackageName && (Device.RuntimePlatform == "Android" || !string.IsNullOrEmpty(a.Id))).ToList();
                MainListView.ItemsSource = selectedApps;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void Click(object Sender, EventArgs args)
        {

            try
            {
                // The button's text carries the app id; errors building or opening the URI are
                // caught and only logged.
                string id = ((Button)Sender).Text.Replace("/", ".").Replace("\\", ".");

                //show app page
                if (Device.RuntimePlatform == "iOS")
                {
                    Device.OpenUri(new Uri("https://itunes.apple.com/ca/app/id" + id + "?mt=8"));
                }
                else
                {
                    Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=" + id));
                }
            }
            catch (Exception ex)
            {
                Log.Trace(ex.Message);
            }
        }
        public async void Press(object Sender, EventArgs args)
        {
            Animations.ClickAnimation(((Button)Sender).ParentView);
        }
    }
}
