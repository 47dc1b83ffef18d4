/*
 * Shows modal messages: a plain alert and a rating popup drawn inside an RSPage. ShowRateDilog
 * builds the popup, shows it and awaits a TaskCompletionSource that the star buttons or the later
 * button complete. Low ratings lead to a feedback email and high ratings to the store rating flow;
 * both set the Rated preference, so the popup is not offered again.
 */
using QuizGenerator02.Structure;
using LannoTia.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using LannoTia.Pages;
using LannoTia;
using LannoTia.Tools;

namespace QuizGenerator02.Tools
{
    partial class Dialog
    {
        /// <summary>
        /// Being async void, it returns once the alert is shown, so callers cannot wait for it to
        /// close.
        /// </summary>
        public static async void ShowDialog(string title, string text)
        {
            await Application.Current.MainPage.DisplayAlert(title, text, TranslatorLibrary.Translator.Dic.OK);
        }

        public static async Task<bool> ShowRateDilog(RSPage rsPage)
        {
            // Returns false without a popup when any of the exclusive, rated or preview
            // preferences is set.
            if(RSPrefs.Exclusive.Get() || RSPrefs.Rated.Get() || RSPrefs.Preview.Get())
            {
                return false;
            }

            // Completed by whichever button is tapped: true after a star choice, false after
            // "later".
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            StackLayout sl = new StackLayout();
            sl.Orientation = StackOrientation.Vertical;
            Random random = new Random();
            int randomNumber = random.Next(0, 4);
            Label label = new Label() { Text = TranslatorLibrary.Translator.Dic.RateThisApp, FontSize = 15, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment=TextAlignment.Center, FontAttributes=FontAttributes.Bold };
            GiphyView giphyView = new GiphyView() { AutoScale = true, Clickable=false, Value="Please", HeightRequest=300, FAText = FAChars.thumbs_up};
            sl.Children.Add(giphyView);
            sl.Children.Add(label);


            StackLayout starLayout = new StackLayout();
            starLayout.Orientation = StackOrientation.Horizontal;

            // Stars one to three lead to WriteMail, stars four and five to RateInStore.
            ActionButton star1 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star};
            star1.ActionClick += () => WriteMail();
            starLayout.Children.Add(star1);
            ActionButton star2 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            star2.ActionClick += () => WriteMail();
            starLayout.Children.Add(star2);
            ActionButton star3 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            star3.ActionClick += () => WriteMail();
            starLayout.Children.Add(star3);
            ActionButton star4 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            star4.ActionClick += () => RateInStore();
            starLayout.Children.Add(star4);
            ActionButton star5 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            star5.ActionClick += () => RateInStore();
            starLayout.Children.Add(star5);
            
            sl.Children.Add(starLayout);

            Button laterButton = new Button() { Text = TranslatorLibrary.Translator.Dic.RateLater, BackgroundColor = Color.White, TextColor = Config.MainColor};

            // Rated is set before the mail composer opens, so the choice counts even if composing
            // fails; compose exceptions are ignored and the popup still closes.
            async void WriteMail()
            {
                RSPrefs.Rated.Set(true);
                try
                {
                    await Xamarin.Essentials.Email.ComposeAsync(new Xamarin.Essentials.EmailMessage()
                    {
                        Subject = TranslatorLibrary.Translator.Dic.ProblemWith + Xamarin.Essentials.AppInfo.Name + " " + Xamarin.Forms.Device.RuntimePlatform,
                        Body = "PackageName: " + Xamarin.Essentials.AppInfo.PackageName + "\n\n\n",
                        To = { Config.Email }
                    }) ;
                }
                catch (Exception) { }
                rsPage.PopupContentVisible = false;
                // TrySetResult, unlike SetResult, does not throw if another button already
                // completed the task.
                taskCompletionSource.TrySetResult(true);
            }

            void RateInStore()
            {
                PlatformTools.Rate();
                RSPrefs.Rated.Set(true);
                rsPage.PopupContentVisible = false;
                taskCompletionSource.TrySetResult(true);
            }

            laterButton.Released += (e, v) => { rsPage.PopupContentVisible = false; taskCompletionSource.TrySetResult(false); };
            sl.Children.Add(laterButton);
            rsPage.ShowPopupDialog(TranslatorLibrary.Translator.Dic.Rate, sl, false);
            // Suspends until a button completes the task; if none is tapped the call does not
            // finish.
            return await taskCompletionSource.Task;
        }
    }
}
