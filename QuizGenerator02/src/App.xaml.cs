/*
 * Starts the app by initializing configuration and showing a start page inside navigation, then
 * pauses the looping sound on sleep and resumes it on wake. The start page is kept in a field and
 * reused on later starts unless the preview preference is set, which forces a new one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LannoTia;

namespace QuizGenerator02
{
    public partial class App : Application
    {
        public App() : base()
        {
            // Loads the colours, strings and navigation bar style from the markup so that lookups
            // by key work afterwards.
            InitializeComponent();
        }

        /// <summary>
        /// Get instance of init page
        /// </summary>
        QuizGenerator02.Pages.StartPage sp;

        /// <summary>
        /// overide on start method
        /// </summary>
        protected override void OnStart()
        {
            // init variables
            LannoTia.Tools.Config.Init();

            // set startpage
            if (sp == null || RSPrefs.Preview.Get()) sp = new QuizGenerator02.Pages.StartPage();

            // set main page with navigation
            MainPage = new NavigationPage(sp);

            // until the terms are accepted the register page comes first
            if (!RSPrefs.AcceptAgbs.Get()) MainPage.Navigation.PushAsync(new QuizGenerator02.Pages.RegisterPage());
        }

        /// <summary>
        /// method will pause sound
        /// </summary>
        protected override void OnSleep()
        {
            LannoTia.Tools.RSSound.Loop.Pause();
        }

        /// <summary>
        /// method will resume sound
        /// </summary>
        protected override void OnResume()
        {
            LannoTia.Tools.RSSound.Loop.Resume();
        }
    }
}
