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
        public static async void ShowDialog(string title, string text)
        {
            await Application.Current.MainPage.DisplayAlert(title, text, TranslatorLibrary.Translator.Dic.OK);
        }

        public static async Task<bool> ShowRateDilog(RSPage rsPage)
        {
            if(RSPrefs.Exclusive.Get() || RSPrefs.Rated.Get() || RSPrefs.Preview.Get())
            {
                return false;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            StackLayout sl = new StackLayout();
            sl.Orientation = StackOrientation.Vertical;
            Random random = new Random();
            int randomNumber = random.Next(0, 4);
            Label label = new Label() { Text = TranslatorLibrary.Translator.Dic.RateThisApp, FontSize = 15, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment=TextAlignment.Center, FontAttributes=FontAttributes.Bold };
            GiphyView giphyView = new GiphyView() { AutoScale = true, Clickable=false, Value="Please", HeightRequest=300, FAText = "\uF164"};
            sl.Children.Add(giphyView);
            sl.Children.Add(label);


            StackLayout starLayout = new StackLayout();
            starLayout.Orientation = StackOrientation.Horizontal;

            ActionButton but1 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star};
            but1.ActionClick += () => PreesedOk();
            starLayout.Children.Add(but1);
            ActionButton but2 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            but2.ActionClick += () => PreesedOk();
            starLayout.Children.Add(but2);
            ActionButton but3 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            but3.ActionClick += () => PreesedOk();
            starLayout.Children.Add(but3);
            ActionButton but4 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            but4.ActionClick += () => PreesedNeg();
            starLayout.Children.Add(but4);
            ActionButton but5 = new ActionButton() { BackgroundColor = Color.White, TextColor = RSPrefs.AppColor, FaChar = FAChars.star };
            but5.ActionClick += () => PreesedNeg();
            starLayout.Children.Add(but5);
            
            sl.Children.Add(starLayout);

            Button laterButton = new Button() { Text = TranslatorLibrary.Translator.Dic.RateLater, BackgroundColor = Color.White, TextColor = Config.MainColor};

            async void PreesedOk()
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
                taskCompletionSource.TrySetResult(true);
            }

            void PreesedNeg()
            {
                PlatformTools.Rate();
                RSPrefs.Rated.Set(true);
                rsPage.PopupContentVisible = false;
                taskCompletionSource.TrySetResult(true);
            }

            laterButton.Released += (e, v) => { rsPage.PopupContentVisible = false; taskCompletionSource.TrySetResult(false); };
            sl.Children.Add(laterButton);
            rsPage.ShowPopupDialog(TranslatorLibrary.Translator.Dic.Rate, sl, false);
            return await taskCompletionSource.Task;
        }
    }
}
