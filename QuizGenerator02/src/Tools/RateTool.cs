/*
 * Asks the user through chained alerts whether they like the app, then leads to a store page or a
 * feedback email. ShowRateDialog drives the alerts, and SendMail composes the email and can be
 * called on its own.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using LannoTia;
using TranslatorLibrary;
using System.Threading.Tasks;

namespace QuizGenerator02.Tools
{
    public class RateTool
    {

        /// <summary>
        /// Computed once when the class is first used, e.g. version "1.2" and build "34" give "1.2
        /// (34)".
        /// </summary>
        static string versionString = AppInfo.VersionString + " (" + AppInfo.BuildString + ")";


        public static async void ShowRateDialog(Page p)
        {
            // The accept button means the user likes the app; the cancel button means criticism.
            bool loveApp = await p.DisplayAlert(TranslatorLibrary.Translator.Dic.LikeOurApp, Translator.Dic.QuestionOrProblems, TranslatorLibrary.Translator.Dic.ILike, Translator.Dic.HaveCriticim);
            if (loveApp)
            {
                bool wantRate = await p.DisplayAlert(TranslatorLibrary.Translator.Dic.ThankYou, Translator.Dic.RateOurApp, TranslatorLibrary.Translator.Dic.IWantRate, TranslatorLibrary.Translator.Dic.NotNow);
                if (wantRate)
                {
                    // Opens the App Store page by Apple app id on iOS and the Google Play page by
                    // package name elsewhere.
                    Device.OpenUri(new System.Uri(Device.RuntimePlatform == Device.iOS ? "https://itunes.apple.com/ca/app/id" + LannoTia.Tools.Config.AppleAppId + "?mt=8" : "https://play.google.com/store/apps/details?id=" + AppInfo.PackageName));
                }
            }
            else
            {
                bool sendMail = await p.DisplayAlert(TranslatorLibrary.Translator.Dic.WeAreSorry, Translator.Dic.SendImprovement, TranslatorLibrary.Translator.Dic.SendMail, Translator.Dic.NotNow);
                if (sendMail)
                {
                    await SendMail(true);
                }
            }
        }

        public static async Task SendMail(bool problem)
        {
            try
            {
                // The problem prefix goes into the subject only when problem is true; compose
                // failures, such as no mail client, are ignored.
                await Email.ComposeAsync(new Xamarin.Essentials.EmailMessage()
                {
                    Subject = (problem ? TranslatorLibrary.Translator.Dic.ProblemWith : "") + AppInfo.Name + " " + Device.RuntimePlatform,
                    Body = "PackageName: " + AppInfo.PackageName + "\n\nVersion: " + versionString + "\n\n\n",
                    To = { "feedback@quizapp.example" }
                }); ;
            }
            catch (Exception) { }
        }
    }
}
