/*
 * Runs one quiz level as a timed series of questions. The constructor wires the round button and
 * the answer view's right and wrong events. Start builds the two color bars once and calls
 * InitLevel, which resets the level and calls NextQuestion. NextQuestion either lays out the next
 * question and starts the countdown, or, when the level has no question left, shows a result popup
 * whose repeat and next buttons call InitLevel again. RightAnswer and WrongAnswer record the
 * answer, pause the countdown and set the status to Waiting. The status, lastAnswerWrong and
 * adShown fields are shared by these handlers and decide what a button tap does.
 */
using MarcTron.Plugin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TranslatorLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LannoTia;
using LannoTia.Pages;
using MarcTron.Plugin.Controls;
using CarouselView.FormsPlugin.Abstractions;
using LannoTia.Tools;
using QuizGenerator02.Tools;
using QuizGenerator02.Structure;
using LannoTia.Views;
using QuizGenerator02.Views;
using QuizGenerator02.QuizStructure;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamePage : RSPage
    {
        /// <summary>
        /// Moves from LevelStarted to TimeIsRunning while a question is open, to Waiting after an
        /// answer and to FinishedLevel once the result popup is built; the button handler and both
        /// answer handlers branch on it.
        /// </summary>
        private Status status = Status.LevelStarted;
        enum Status { TimeIsRunning, Waiting, FinishedLevel, LevelStarted };
        private Level level;
        /// <summary>
        /// oldRank is read when a level finishes; the next InitLevel sets newRank when the stored
        /// rank has improved, and NextQuestion shows the rank dialog once and then sets newRank
        /// back to 0.
        /// </summary>
        private long oldRank; private long newRank;
        /// <summary>
        /// Set to true by WrongAnswer and to false by RightAnswer; the button handler reads it to
        /// decide whether an interstitial may come before the next question.
        /// </summary>
        private bool lastAnswerWrong = false;

        ColorBar questionCBV;
        ColorBar timeCBV;
        private static int adCount;
        MTAdView bannerAd;
        /// <summary>
        /// Static, so the count carries over between page instances; each NextQuestion call adds
        /// one and uses the old value to pick a hint, and RightAnswer compares it with 1.
        /// </summary>
        static int previewCount;
        /// <summary>
        /// Cleared by every NextQuestion call, so at most one ad attempt is made per wrong answer.
        /// </summary>
        private bool adShown;


        /// <summary>
        /// Does not call InitializeComponent or set a level, so the named controls and the level
        /// stay unset.
        /// </summary>
        public GamePage()
        {
        }

        /// <summary>
        /// Builds the XAML, stores the level and subscribes to the button and answer events; play
        /// only begins once Start is called.
        /// </summary>
        public GamePage(Level level)
        {
            InitializeComponent();
            this.level = level;

            GameFAB.Released += async () =>
              {
                  if (this.status == Status.TimeIsRunning) //Button wird zuverlässig als Abbruch-Button benutzt
                  {
                      WrongAnswer(Translator.Dic.SkipQuestion, true);
                  }
                  else if (lastAnswerWrong && this.level.CurrentQuestionNr < this.level.Questions.Count && !RSPrefs.Preview && Device.RuntimePlatform == Device.Android)
                  {
                      if (adShown || RSPrefs.Purchased.Get())
                      {
                          NextQuestion();
                      }
                      else
                      {
                          // Set before the ad is shown, so the tap that follows goes straight to
                          // the next question.
                          adShown = true;
                          if (CrossMTAdmob.Current.IsInterstitialLoaded())
                          {
                              CrossMTAdmob.Current.ShowInterstitial();
                              // A new interstitial is requested at once so that one can be ready
                              // for a later wrong answer.
                              CrossMTAdmob.Current.LoadInterstitial(Config.AdInterstitialKey);
                          }
                          else
                          {

                              // With no ad loaded, buyers advance at once and others first see the
                              // purchase offer, which is awaited before the next question.
                              if (!RSPrefs.Purchased.Get())
                              {
                                  await ShowAdFreeDialog();
                              }
                              NextQuestion();
                          }
                      }
                  }
                  else
                  {
                      NextQuestion();
                  }
              };

            MainAnswerView.ClickWrong += (m) =>
              {
                  WrongAnswer(Translator.Dic.WrongAnswer, false);
              };

            // The flag raised with the event is passed on as manuel and decides whether
            // RightAnswer plays the sound and vibration.
            MainAnswerView.ClickRight += (m) =>
              {
                  RightAnswer(m);
              };
        }

        /// <summary>
        /// Offers two choices; BuyNow runs the purchase and then opens a second dialog, whose title
        /// depends on the purchase flag read after the purchase and whose text is the result
        /// message.
        /// </summary>
        private async Task ShowAdFreeDialog()
        {
            await ShowInfoDialog(Translator.Dic.NoMoreAdvertising, Translator.Dic.NoAds, new List<(string, Action)>(){
                (Translator.Dic.ILoveAds, ()=>
                {
                    return;
                }),
                (Translator.Dic.BuyNow, async()=>
                {
                    var result=await Purchase.BuyPurchase();
                    await ShowInfoDialog((RSPrefs.Purchased.Get()?Translator.Dic.ThankYou:Translator.Dic.NotPurchased), result.UserMesssage, new List<(string, Action)>(){
                        (Translator.Dic.OK, ()=>
                        {
                            return;
                        }),
                        });
                }),
                });
        }

        /// <summary>
        /// Plays the start sound, then resets the level, creates each bar only while it is still
        /// null, so repeated Start calls reuse them, and calls InitLevel on the main thread.
        /// </summary>
        public void Start()
        {
            RSSound.StartGame.Play();


            Device.BeginInvokeOnMainThread(() =>
              {
                  this.level.Reset();
                  if (timeCBV == null)
                  {
                      // The countdown bar goes into grid row 0; when it runs out it calls
                      // WrongAnswer as a cancel, so a timeout reveals the answer just as a skip
                      // does.
                      timeCBV = new ColorBar(ColorBar.ColorBarType.RedToGreen, true) { BackgroundColor = Config.MainColor, Padding = new Thickness(5, 0, 5, 0) };
                      timeCBV.FinishedEvent += () =>
                       {
                           WrongAnswer(Translator.Dic.ToSlow, true);
                       };
                      MainGrid.Children.Add(timeCBV, 0, 0);
                  }
                  if (questionCBV == null)
                  {
                      // The bar in grid row 1 holds one segment per question, and the answer
                      // handlers mark each one right or wrong through SetBV.
                      questionCBV = new ColorBar(ColorBar.ColorBarType.RightWrongAscending, false) { BackgroundColor = Config.MainColor, Padding = new Thickness(5, 0, 5, 0) };
                      MainGrid.Children.Add(questionCBV, 0, 1);
                  }

                  this.InitLevel(level);
              });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Pauses the looping background sound while the game page is shown.
            RSSound.Loop.Pause();
        }
        /// <summary>
        /// Serves the first start, the repeat button and the next button alike.
        /// </summary>
        private void InitLevel(Level level)
        {
            Title = "L" + level.Nr.ToString() + " " + level.Name;
            // a highscore rank better than the one before the last level is shown as a new rank
            if (status == Status.FinishedLevel && RSPrefs.Rank.Get() > 0 && (oldRank == 0 || RSPrefs.Rank.Get() < oldRank))
                newRank = RSPrefs.Rank.Get();
            // Resets again here because the repeat and next buttons pass a level that Start has
            // not reset.
            level.Reset();

            this.level = level;

            RSSound.StartGame.Resume();

            timeCBV.Init(level.questionTime);
            questionCBV.Init(level.Questions.Count);
            questionCBV.SetBV(-1, false);
            // Hides any open popup, such as the result popup from which repeat or next was chosen.
            PopupContentVisible = false;

            NextQuestion();

            // Hidden after NextQuestion has been started; NextQuestion shows it again, with the
            // cross that skips, once the question runs.
            GameFAB.IsVisible = false;

            // Requests an interstitial on every level start so that the button handler may find
            // one loaded after a wrong answer.
            CrossMTAdmob.Current.LoadInterstitial(Config.AdInterstitialKey);

            // One banner is added to row 4 by the first InitLevel call while no purchase has been
            // made; NextQuestion collapses that row once the purchase flag is set.
            if (!RSPrefs.Purchased.Get() && bannerAd == null)
            {
                bannerAd = new MTAdView()
                {
                    AdsId = Config.AdBannerKey,
                    PersonalizedAds = true,
                    BackgroundColor = Color.White,
                    WidthRequest = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width
                };

                MainGrid.Children.Add(bannerAd, 0, 4);
            }

        }

        /// <summary>
        /// Builds a popup with an animation, a text and one button, and returns a task that
        /// completes with true when the button is released.
        /// </summary>
        private Task<bool> SuccDialog(string title, string txt, string fa, string giphy, string btnTxt)
        {
            Button button = new Button()
            {
                BackgroundColor = RSPrefs.DarkMode ? Color.Black : Color.White,
                TextColor = RSPrefs.mainColor,
                FontSize = 20,
                Text = btnTxt
            };
            button.Released += (object a, EventArgs b) =>
               {
                   PopupContentVisible = false;
               };

            TaskCompletionSource<bool> clickedTask = new TaskCompletionSource<bool>();
            // The first handler hides the popup and this one completes the task; TrySetResult
            // makes later releases harmless.
            button.Released += (object a, EventArgs b) =>
                {
                    clickedTask.TrySetResult(true);
                };

            StackLayout cont = new StackLayout()
            {
                BackgroundColor = RSPrefs.DarkMode ? Color.Black : Color.White,
                Orientation = StackOrientation.Vertical,
                Children = {
                              new  GiphyView(){HeightRequest=200, Clickable=false, HorizontalOptions= LayoutOptions.FillAndExpand,Value=giphy,FAText=fa},

                              new Label(){Margin=new Thickness(10), TextColor=RSPrefs.DarkMode?Color.White:Color.Black,HorizontalTextAlignment=TextAlignment.Center,Text=txt}
                }
            };
            cont.Children.Add(button);

            // Not awaited itself; callers wait on the returned task instead.
            ShowPopupDialog(title, cont, false);

            return clickedTask.Task;
        }

        /// <summary>
        /// Being async void, it returns to its caller at the first await. It fetches the question,
        /// hides the banner for buyers, animates the old question out, shows any rank dialog and
        /// hint, and then either shows the result or lays out the new question.
        /// </summary>
        private async void NextQuestion()
        {
            adShown = false;

            // A null question means the level is finished.
            Question question = level.NextQuestion();

            if (RSPrefs.Purchased.Get())
            {
                // Row 4 holds the banner; a height of 0 collapses it for buyers.
                this.MainGrid.RowDefinitions[4].Height = 0;
                if (bannerAd != null)
                {
                    bannerAd.IsVisible = false;
                }
            }

            if (question != null)
            {

                MainQuestionView.FadeTo(0, 200, Easing.CubicInOut);
                // Slides the answers down by the page height, off screen, before new content is
                // set; InputTransparent is then cleared because a cancel blocks taps.
                await MainAnswerView.TranslateTo(0, this.Height, 200, Easing.CubicInOut);
                MainAnswerView.InputTransparent = false;
                timeCBV.Init(level.questionTime);
            }
            // While a question runs the round button shows a cross and skips it.
            Device.BeginInvokeOnMainThread(() =>
               {

                   GameFAB.IsVisible = question != null;

               }
            );

            if (newRank > 0)
            {
                this.newRank = 0;
                // Awaited, so the hint and the next question wait until the player confirms the
                // dialog.
                await SuccDialog(Translator.Dic.NewRank, Translator.Dic.YouRisen, FAChars.level_up, Translator.Dic.Victory, Translator.Dic.OK);

            }

            // The index cycles 0 to 8: calls one to nine give 0 to 8, and the tenth gives 0 again;
            // indexes 4 and 6 use the default text.
            int hint = previewCount++ % 9;
            switch (hint)
            {
                case 0:
                    ShowPreviewText(Translator.Dic.Preview_01);
                    break;

                case 1:
                    ShowPreviewText(Translator.Dic.Preview_02);
                    break;
                case 2:
                    ShowPreviewText(Translator.Dic.Preview_03);
                    break;

                case 3:
                    ShowPreviewText(Translator.Dic.Preview_04);
                    break;
                case 5:
                    ShowPreviewText(Translator.Dic.Preview_06);
                    break;
                case 7:
                    ShowPreviewText(Translator.Dic.Preview_08);
                    break;
                case 8:
                    ShowPreviewText(Translator.Dic.Preview_09);
                    break;
                case 9:
                    ShowPreviewText(Translator.Dic.Preview_10);
                    break;
                default:
                    ShowPreviewText(Translator.Dic.Preview_10);
                    break;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Sets the cross icon on every call, even when the level has ended.
                GameFAB.FAText = FAChars.times;
            });

            if (question == null)
            {
                status = Status.FinishedLevel;
                // The rank is stored before the result is shown, so that the next InitLevel can
                // tell whether it has improved.
                oldRank = RSPrefs.Rank.Get();


                // finish level!
                var res = level.GetResult();
                if (res.HighScore)
                {
                    RSSound.LevelUp.Play();
                }
                else
                {
                    RSSound.Loose.Play();
                }

                // Example: a record of 7 and an old record of 5 make the total line end with
                // "(+2)".
                long levelPoints = level.Record - level.OldRecord;
                string resText = Translator.Dic.RightAnswer + " " + level.currentPoints + " / " + level.Questions.Count + "\n";
                if (level.OldRecord > 0)
                {
                    resText += Translator.Dic.OldRecord + " " + level.OldRecord + " / " + level.Questions.Count + "\n";
                }
                resText += Translator.Dic.TotalPoints + ": " + RSPrefs.AppPoints.Get() + " (+" + levelPoints + ")";

                // Example: on level 3, an unlock value of 4 counts as a win; otherwise the button
                // text adds the required score, such as "6/10".
                bool wonLevel = RSPrefs.LevelUnlock.Get() > level.Nr;
                string startNextLevelText = Translator.Dic.StartLevel + " " + (level.Nr + 1);
                if (!wonLevel)
                {
                    startNextLevelText += "\n " + Translator.Dic.AtLeast + " " + level.NeedPoints + "/" + level.Questions.Count;
                }
                LevelEvaluation le = new LevelEvaluation(resText, level.Nr + 1, wonLevel, startNextLevelText, Config.RankKey);
                le.RepeatButton.Released += (object a, EventArgs b) =>
                       {
                           this.InitLevel(level);
                           PopupContentVisible = false;

                       };
                le.NextButton.Released += (object a, EventArgs b) =>
                {
                    // The index is the number modulo the level count: with 20 levels, level 5
                    // gives index 5 and level 20 gives 0, which wraps to the start of the list.
                    this.InitLevel(Level.AllLevels[(int)level.Nr % Level.AllLevels.Count]);
                    PopupContentVisible = false;
                };

                // Android asks for a rating after every level above 1 and pauses briefly before
                // the result; iOS asks only at levels 2, 10, 30 and 100.
                if (Device.Android == Device.RuntimePlatform)
                {
                    if (level.Nr > 1)
                    {
                        await Dialog.ShowRateDilog(this);
                        await Task.Delay(300);

                    }

                }
                else if (Device.iOS == Device.RuntimePlatform)
                {
                    if (level.Nr == 2 || level.Nr == 10 || level.Nr == 30 || level.Nr == 100)
                    {
                        PlatformTools.Rate();
                    }

                }


                // From here the flow continues only through the popup's repeat and next buttons.
                ShowPopupDialog(res.title, le, false);

            }
            else
            {

                this.timeCBV.Init(level.questionTime);

                RefreshLabels();
                // Set before the layout, so that a tap during the slide-in already counts as a
                // skip.
                status = Status.TimeIsRunning;


                String dontshow = question.GetDontShowInAnswerText();
                if (!string.IsNullOrEmpty(dontshow))
                {
                    MainAnswerView.DontShowText = dontshow; //Eventuelle Text der auf der Liste nicht angezeigt wird (z.B. liste der Hunderssen aber nicht auf die rassen hinweisen)
                }

                MainQuestionView.QuestionText = question.GetQuestionText();
                // Stays at -1 outside preview; in preview, questions 1 to 4 give 0 to 3, and
                // question 5 onward gives 0, so question 6 maps to 5 and then to 0.
                int previewNr = -1;
                if (RSPrefs.Preview)
                {
                    previewNr = level.CurrentQuestionNr - 1;
                    if (previewNr >= 4)
                    {
                        previewNr = 0;
                    }
                }

                bool showName = true;
                if (question.Type == Question.QuestionType.ImageToName || question.Type == Question.QuestionType.PropToEntities)
                {
                    showName = false;   //Name wird entweder schon genannt oder darf nicht gezeigt werden
                }

                // Only ImageToName and EntityToProps pass the right entity to OptimizeFrame, so
                // only those show its image above the question; every type fills the answers
                // through InitWithImages with its own flags.
                switch (question.Type)
                {
                    case Question.QuestionType.ImageToName:
                        {
                            OptimizeFrame(question.RightAnswerEntity);
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, false, false, false, null, previewNr, true);
                        }
                        break;

                    case Question.QuestionType.EntityToProps:
                        {
                            OptimizeFrame(question.RightAnswerEntity);
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, true, false, true, question.Prop, previewNr, showName);

                        }
                        break;

                    case Question.QuestionType.NameToImage:
                        {
                            OptimizeFrame(null);
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, false, true, true, null, previewNr, true);

                        }
                        break;
                    case Question.QuestionType.PropToEntities:
                        {
                            OptimizeFrame(null);
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, true, false, true, null, previewNr, showName);

                        }
                        break;
                    case Question.QuestionType.SoundToEntitie:
                        {
                            OptimizeFrame(null);
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, true, true, true, null, previewNr, true);

                        }
                        break;
                    case Question.QuestionType.MapToEntitie:
                        {


                            // For this type the answers are filled before the frame is set; the
                            // other types set the frame first.
                            MainAnswerView.InitWithImages(question.RightAnswerEntity, question.WrongAnswerEntities, true, true, true, null, previewNr, true);
                            OptimizeFrame(null);

                        }
                        break;

                }

                // The short delay yields once before the answers are shown and animated in.
                await Task.Delay(1);

                this.MainAnswerView.Opacity = 1;

                Animations.FadeIn(MainQuestionView, 200);
                await MainAnswerView.TranslateTo(0, 0, 200, Easing.CubicInOut);


                // Starts only after the answers have slid in, so the 200 ms animation is not
                // counted against the player.
                timeCBV.StartCountDown(-1, true);

                MainAnswerView.InitProperties();

            }
        }

        /// <summary>
        /// A tapped wrong answer is ignored once the status is Waiting, so only the first choice
        /// counts; a cancel from a skip, a timeout or leaving the page always goes through.
        /// </summary>
        private async void WrongAnswer(String message, bool cancel)
        {

            if (status == Status.Waiting && !cancel)
            {
                return;
            }

            if (cancel)
            {
                // On a cancel the right answer is revealed and further taps are blocked, because
                // no choice was made; the revealed answer scores nothing.
                status = Status.Waiting;
                await MainAnswerView.ShowRightAnswer();
                MainAnswerView.InputTransparent = true;
            }

            // The index is one less than the current question number, so question 1 marks segment
            // 0.
            questionCBV.SetBV(level.CurrentQuestionNr - 1, false);

            lastAnswerWrong = true;
            RSVibration.VibrateBad();
            RSSound.Bad.Play();
            if (cancel)
            {
                // Only a cancel speaks its message; a tapped wrong answer gets just the sound and
                // the vibration.
                RSTTS.Bad(message);
            }
            level.AnswerWrong();
            status = Status.Waiting;
            timeCBV.PauseCountDown();
            // Not awaited: the method returns at once, and after 3.5 seconds the button reappears
            // on the main thread as a forward arrow. The status stays Waiting, so taps in the
            // meantime are ignored.
            Task.Delay(3500).ContinueWith((a) =>
          {
              Device.BeginInvokeOnMainThread(() =>
              {
                  GameFAB.IsVisible = true;
                  Animations.FadeOutAndIn(GameFAB, 5);
                  GameFAB.FAText = FAChars.arrow_right;
              });
          });
        }


        /// <summary>
        /// Preview hints are shown before the status check, so they appear even for taps that are
        /// then ignored.
        /// </summary>
        private async void RightAnswer(bool manuel)
        {
            if (RSPrefs.Preview.Get())
            {
                if (previewCount == 1)
                {
                    ShowPreviewText(Translator.Dic.RightAnswer);
                }
                else
                {
                    ShowPreviewText(Translator.Dic.YouRisen);
                }
            }
            // Once an answer has been given or the question skipped, later right taps change
            // nothing.
            if (status == Status.Waiting)
            {

                return;
            }
            lastAnswerWrong = false;
            if (manuel)
            {
                RSVibration.VibrateGood();
                RSSound.Good.Play();
            }
            level.AnswerRight();
            status = Status.Waiting;
            timeCBV.PauseCountDown();
            // Marks the current question's segment as right, using the same index as in
            // WrongAnswer.
            questionCBV.SetBV(level.CurrentQuestionNr - 1, true);
            Task.Delay(3500).ContinueWith((a) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    GameFAB.IsVisible = true;
                    Animations.FadeOutAndIn(GameFAB, 5);
                    GameFAB.FAText = FAChars.arrow_right;
                });
            });

        }

        void RefreshLabels()
        {
            // Example: with 4 points on question 5 of 10, the labels read "4 Points" and "5/10
            // Questions".
            questionCBV.LeftText = level.currentPoints + " " + Translator.Dic.Points;
            questionCBV.RightText = level.CurrentQuestionNr.ToString() + "/" + level.Questions.Count() + " " + Translator.Dic.Questions;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The null check covers a page that disappears before Start has created the timer bar.
            if (timeCBV != null)
            {
                this.timeCBV.PauseCountDown();
            }

            // Leaving the page counts the current question as a cancelled wrong answer, while one
            // is open.
            if (status == Status.TimeIsRunning)
                WrongAnswer(Translator.Dic.YouLeaveTheApp, true);
        }

        public void SetLevelDetail(WikiElement detailEntity)
        {

            // Only changes the page title, to the entity's label.
            Title = detailEntity.GetLabel(false, false);

        }

        void OptimizeFrame(Entity entity)
        {
            // With an image, the question label sits at the bottom above it; without one, the
            // label fills the area and the image source is cleared with an empty string.
            bool hasImage = entity != null && entity.Image != null;

            MainGrid.RowDefinitions[2].Height = new GridLength(hasImage ? 0.5 : 0.5, GridUnitType.Star);

            MainQuestionView.QUestionLabel.VerticalOptions = hasImage ? LayoutOptions.End : LayoutOptions.FillAndExpand;

            MainQuestionView.rsImageView.IsVisible = hasImage;
            MainQuestionView.rsImageView.Image = hasImage ? entity.Image : "";

        }
    }
}
