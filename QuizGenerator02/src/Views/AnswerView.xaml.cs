/*
 * Shows the answer choices for one question in one of two layouts and animates the result once one
 * is picked. The first layout is a two-by-two grid of image tiles (RSIVA–RSIVD inside their
 * frames, in GridWithImage). The second is a column of up to four AnswerButtons (EPVA–EPVD, in
 * GridWithOutImage). InitWithImages must run first: it resets both layouts, stores the correct
 * entity, orders the answers and records which view holds the correct one. A released choice, or a
 * call to ShowRightAnswer, goes through ChooseEntity. ChooseEntity raises ClickRight or
 * ClickWrong, recolors the views, collapses unused rows or columns and slides in the detail panel,
 * whose position the scroll handler uses to fade a small preview in or out.
 */
using QuizGenerator02.SolmeLia;
using QuizGenerator02.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnswerView : ContentView
    {

        /// <summary>
        /// The correct entity, set by InitWithImages; compared by reference in most places but with
        /// Equals in ChooseEntity.
        /// </summary>
        Entity rightAnswer;
        /// <summary>
        /// Answers in display order; index 0–3 maps to tile or button A–D, matching the indices
        /// passed from the Released handlers.
        /// </summary>
        List<Entity> answers;

        /// <summary>
        /// View showing the correct entity, or null when InitWithImages found none, including when
        /// the image layout was hidden because the count was not four.
        /// </summary>
        IAnswerInterface rightAnswerView = null;

        /// <summary>
        /// The argument is true when the user released a choice and false when ShowRightAnswer
        /// triggered it.
        /// </summary>
        public delegate void ADelegate(bool manuell);
        public event ADelegate ClickRight;
        public event ADelegate ClickWrong;

        /// <summary>
        /// Selects the layout and also changes the scroll threshold and detail margin divisor.
        /// </summary>
        private bool withBigImage;
        /// <summary>
        /// Outcome of the last ChooseEntity call, read by the scroll handler and the detail frame
        /// margin.
        /// </summary>
        private bool right = false;
        public AnswerView()
        {
            InitializeComponent();

            // Only Released makes a choice; the Pressed handlers below just play a click animation
            // on the tile.
            RSIVBA.Released += (s,e) => ClickOnEntity(0,RSIVA);
            RSIVBB.Released += (s,e) => ClickOnEntity(1,RSIVB);
            RSIVBC.Released += (s,e) => ClickOnEntity(2,RSIVC);
            RSIVBD.Released += (s,e) => ClickOnEntity(3,RSIVD);

            RSIVBA.Pressed += (s,e) => LannoTia.Tools.Animations.ClickAnimation(RSIVA);
            RSIVBB.Pressed += (s,e) => LannoTia.Tools.Animations.ClickAnimation(RSIVB);
            RSIVBC.Pressed += (s,e) => LannoTia.Tools.Animations.ClickAnimation(RSIVC);
            RSIVBD.Pressed += (s,e) => LannoTia.Tools.Animations.ClickAnimation(RSIVD);

            // The text buttons raise a parameterless Released, so they report themselves as the
            // chosen view.
            EPVA.Released += () => ClickOnEntity(0,EPVA);
            EPVB.Released += () => ClickOnEntity(1,EPVB);
            EPVC.Released += () => ClickOnEntity(2,EPVC);
            EPVD.Released += () => ClickOnEntity(3,EPVD);

            // Starts hidden; the scroll handler below is the only code here that reveals it.
            SmallPreview.Opacity = 0;
            MainScrollView.Scrolled += (e,v) =>
            {
                LannoTia.Tools.Log.Trace("y: "+v.ScrollY);
                // Example with Height 800: after a correct answer in the text layout the divisor
                // is 4, so the preview fades in above 210 and out below 200; otherwise at 410 and
                // 400. Scrolling between the two values changes nothing, so small jitter does not
                // toggle it.
                if(v.ScrollY > (Height/ ((this.right && !withBigImage) ? 4:2 )) + 10)
                {

                    SmallPreview.FadeTo(1, 100);
                }
                else if(v.ScrollY < Height / ((this.right && !withBigImage) ? 4 : 2))
                {
                    SmallPreview.FadeTo(0, 100);
                }
            };
        }

        public async void CancelQuestion()
        {
        }

        /// <summary>
        /// Appended to each animation name so every Commit gets its own handle instead of replacing
        /// a running animation with the same name on this view.
        /// </summary>
        private int aNr = 0;
        /// <summary>
        /// Animates a row's star height from 1 to 0.001 (or back when toZero is false) over 700 ms
        /// in 16 ms steps; the finish callback pins the end value and the repeat callback returns
        /// false so it runs once.
        /// </summary>
        private void FadeToZero(RowDefinition view,bool toZero=true)
        {
            Animation a = new Animation((v) => { view.Height = new GridLength(v, GridUnitType.Star); }, toZero ? 1 : 0.001, toZero ? 0.001 : 1);
            a.Commit(this, "SimpleAnimation"+(aNr++), 16, 700, Easing.CubicInOut, (v, c) => view.Height = new GridLength(toZero ? 0.001 : 1, GridUnitType.Star), () => false);
        }

        /// <summary>
        /// User releases always count as manual choices.
        /// </summary>
        async Task ClickOnEntity(int i,IAnswerInterface view)
        {
            await ChooseEntity(i, view, true);
        }

        /// <summary>
        /// Finds the index of the correct entity by reference, falling back to 0, and replays
        /// ChooseEntity with the correct view as the chosen one and manual false; any exception
        /// from that call is swallowed.
        /// </summary>
        public async Task ShowRightAnswer()
        {
            int rightNr = 0;
            lock (answers)
            {
                if (answers != null && answers.Count > 0)
                {
                    try
                    {
                        for(int i = 0; i < answers.Count; i++)
                        {
                            if (answers[i] == rightAnswer)
                            {
                                rightNr = i;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        rightNr = 0;
                    }
                }
            }
            try
            {
                await ChooseEntity(rightNr, rightAnswerView,false);
            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// i is an index into answers and view is the control that was chosen; an index of -1 or
        /// one past the list takes the wrong-answer branch.
        /// </summary>
        async Task ChooseEntity(int i,IAnswerInterface view,bool manuel )
        {
            
            // Hidden again by InitWithImages for the next question.
            TopButton.IsVisible = true;
            if (i!=-1 && i < answers.Count && answers[i].Equals(rightAnswer))
            {
                this.right = true;
                ClickRight?.Invoke(manuel);
                await LannoTia.Tools.Animations.FadeToColor(view.ColorBackground, Color.FromHex("#aaffaa"));
                if (view is RSQuizImageView)
                {
                    ((RSQuizImageView)view).BGIsVisible = false;
                }
                // Row 6 grows only on a correct answer; rows 4 and 5 grow for both outcomes at the
                // end.
                FadeToZero(GridWithOutImage.RowDefinitions[6], false);
            }
            else
            {
                this.right = false;
                ClickWrong?.Invoke(manuel);

                // On a wrong pick both the chosen view (red) and the correct view (green) are
                // recolored, one after the other.
                if (view != null)
                {
                    await LannoTia.Tools.Animations.FadeToColor(view.ColorBackground, Color.FromHex("#ffaaaa"));
                    if (view is RSQuizImageView)
                    {
                        ((RSQuizImageView)view).BGIsVisible = false;
                    }
                }

                // Text mode binds only four buttons, so a correct answer past them has no view.
                if (rightAnswerView != null)
                {
                    await LannoTia.Tools.Animations.FadeToColor(rightAnswerView.ColorBackground, Color.FromHex("#aaffaa"));
                    if (rightAnswerView is RSQuizImageView)
                    {
                        ((RSQuizImageView)rightAnswerView).BGIsVisible = false;
                    }
                }
            }

          
            // The tile rearrangement below applies only to the image grid.
            if (withBigImage)
            {
               
                // Fades and then hides frame f unless its tile v is the chosen or the correct one;
                // hiding is posted to the main thread because the continuation may run elsewhere.
                // Each call then waits 300 ms.
                async Task ml(View v,View f)
                {
                    if (v != rightAnswerView && v != view)
                    {
                        f.FadeTo(0, 200).ContinueWith((a) => Device.BeginInvokeOnMainThread(() => f.IsVisible = false));
                    }
                    await Task.Delay(300);
                }
               
                // The first three calls are not awaited so all four fades run together; awaiting
                // the last one waits out its delay.
                ml(RSIVA, RSIVAFrame);
                ml(RSIVB, RSIVBFrame);
                ml(RSIVC, RSIVCFrame);
                await ml(RSIVD, RSIVDFrame);

                // A chosen tile C or D is moved up by half the height minus 7, from the bottom row
                // into the top row.
                if (view == RSIVC)
                {
                    await Task.Delay(200).ContinueWith(async (f) =>
                    {
                        await RSIVCFrame.TranslateTo(0, -Height / 2 + 7, 500, Easing.CubicInOut);
                    });
                }
                if (view == RSIVD)
                {
                    await Task.Delay(200).ContinueWith(async (f) =>
                    {
                        await RSIVDFrame.TranslateTo(0, -Height / 2 + 7, 500, Easing.CubicInOut);
                    });
                }


                // Chosen and correct are the same tile: its neighbor column shrinks so it fills
                // the width. A or C collapses column 1 and B or D collapses column 0, so A and C
                // sit in column 0.
                if (view == rightAnswerView)
                {


                    await Task.Delay(200).ContinueWith((f) => {
                        ColumnDefinition columnDefinition = GridWithImage.ColumnDefinitions[(view == RSIVA || view == RSIVC) ? 1:0];
                        Animation a = new Animation((v) => { columnDefinition.Width = new GridLength(v, GridUnitType.Star); }, 1, 0.001);
                        a.Commit(this, "ColAnimation" + (aNr++), 20, 300, Easing.Linear, (v, c) => columnDefinition.Width = new GridLength(0.001, GridUnitType.Star), () => false); ;
                    });
                        // Covers the 200 ms delay plus the 300 ms column animation before the
                        // detail panel starts.
                        await Task.Delay(700);
                }
                else
                {
                    // Maps the correct tile to its frame, defaulting to A's frame.
                    View rightAnswerFrame = RSIVAFrame;
                    if (rightAnswerView == RSIVB)
                    {
                        rightAnswerFrame = RSIVBFrame;
                    }
                    else if (rightAnswerView == RSIVC)
                    {
                        rightAnswerFrame = RSIVCFrame;
                    }
                    else if (rightAnswerView == RSIVD)
                    {
                        rightAnswerFrame = RSIVDFrame;
                    }
                    // When chosen and correct share a column, the correct frame slides sideways by
                    // half the width minus 5. Example: correct B, chosen D; D has moved up, B
                    // moves left, so they sit side by side in the top row. A correct C or D also
                    // moves up.
                    double offsetX = 0;
                    if (rightAnswerView == RSIVB && view == RSIVD || rightAnswerView == RSIVD && view == RSIVB)
                    {
                        offsetX = Width / -2 + 5;
                    }
                    else if (rightAnswerView == RSIVA && view == RSIVC || rightAnswerView == RSIVC && view == RSIVA)
                    {
                        offsetX = Width / 2 - 5;
                    }
                    Task.Delay(300).ContinueWith(async (b)=>{
                        await rightAnswerFrame.TranslateTo(offsetX, (rightAnswerView == RSIVC|| rightAnswerView == RSIVD )?-Height / 2 + 7:0, 500, Easing.CubicInOut);
                    });
                }

            }
            // Top margin is a quarter of the height after a correct text-layout answer and half
            // otherwise, the same divisors the scroll handler uses (200 or 400 for Height 800).
            DetailFrame.Margin = new Thickness(5, Height * ((right && !withBigImage) ? 0.25 : 0.5), 5, 700);
            DetailScrollView.IsVisible = true;
            // Snaps the panel down by half the height at once, then after 500 ms slides it back
            // over 600 ms.
            DetailScrollView.TranslateTo(0, Height * 0.5, 0);
            Task.Delay(500).ContinueWith(async (b)=>await DetailScrollView.TranslateTo(0, 0, 600, Easing.CubicInOut));
            // Collapses each of the four answer rows that is neither correct nor chosen, including
            // rows that have no answer; this runs in the image layout too, where this grid is
            // hidden.
            for (int j = 0; j < 4; j++)
            {
                if ((j >= answers.Count || !answers[j].Equals(rightAnswer)) && j != i)
                {
                    FadeToZero(GridWithOutImage.RowDefinitions[j], true);
                }
            }
            FadeToZero(GridWithOutImage.RowDefinitions[4], false);
            FadeToZero(GridWithOutImage.RowDefinitions[5], false);
        }

        /// <summary>
        /// Passes the content view and the current correct entity on; rightAnswer is only set once
        /// InitWithImages' main-thread callback has run.
        /// </summary>
        public void InitProperties()
        {
            RSPages.RSDetailPage.SetProperties(WvContentView,rightAnswer);
        }

        private  string dontShowText;
        /// <summary>
        /// The setter pushes the text to all four answer buttons; the getter only returns the
        /// stored copy.
        /// </summary>
        public string DontShowText
        {
            get
            {
                return dontShowText;
            }

            set
            {
                EPVA.DontShowText = value;
                EPVB.DontShowText = value;
                EPVC.DontShowText = value;
                EPVD.DontShowText = value;
                dontShowText = value;
            }
        }
        
      
        /// <summary>
        /// Everything runs inside a main-thread callback. The caller's list gains the correct
        /// entity if it is missing, and with forceCorrectAnswerNr it is reordered in place; the
        /// shuffle builds a new list instead.
        /// </summary>
        public void InitWithImages(Entity rightAnswer, List<Entity> answers, bool withName, bool withBigImage
            ,bool image = true, Propertie answerPropertie = null,int forceCorrectAnswerNr = -1,bool showDescription = true)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
              
                this.withBigImage = withBigImage;
                // Undoes ChooseEntity's row animations: answer rows 0–3 share the height equally
                // and rows 4–6 start nearly collapsed.
                GridWithOutImage.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[4].Height = new GridLength(0.01, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[5].Height = new GridLength(0.01, GridUnitType.Star);
                GridWithOutImage.RowDefinitions[6].Height = new GridLength(0.01, GridUnitType.Star);

                // Restores tile visibility, opacity, column widths and positions moved by the
                // previous question.
                RSIVA.BGIsVisible = RSIVB.BGIsVisible = RSIVC.BGIsVisible = RSIVD.BGIsVisible = true;
                RSIVAFrame.IsVisible = RSIVBFrame.IsVisible = RSIVCFrame.IsVisible = RSIVDFrame.IsVisible = true;
                RSIVA.IsVisible = RSIVB.IsVisible = RSIVC.IsVisible = RSIVD.IsVisible = true;
                RSIVAFrame.Opacity = RSIVBFrame.Opacity = RSIVCFrame.Opacity = RSIVDFrame.Opacity = 1;
                RSIVA.Opacity = RSIVB.Opacity = RSIVC.Opacity = RSIVD.Opacity = 1;
                GridWithImage.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                GridWithImage.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                RSIVA.TranslateTo(0, 0, 0);
                RSIVB.TranslateTo(0, 0, 0);
                RSIVC.TranslateTo(0, 0, 0);
                RSIVD.TranslateTo(0, 0, 0);

                RSIVAFrame.TranslateTo(0, 0, 0);
                RSIVBFrame.TranslateTo(0, 0, 0);
                RSIVCFrame.TranslateTo(0, 0, 0);
                RSIVDFrame.TranslateTo(0, 0, 0);

                MainScrollView.ScrollToAsync(0, 0, false);
                TopButton.IsVisible = false;

                DetailScrollView.IsVisible = false;

                // Preview and description come from the correct entity; the description label is
                // hidden when its text is null or empty.
                SmallPreviewTitel.Text= DescriptionHeadline.Text = rightAnswer.Label;
                SmallPreviewDescription.Text = DescriptionLabel.Text =  rightAnswer.Description;
                SmallPreviewImage.Source=   rightAnswer.ImageSource;

                DescriptionLabel.IsVisible = !String.IsNullOrEmpty(rightAnswer.Description);

                this.rightAnswer = rightAnswer;
                // Cleared so an earlier question's view cannot survive if no view matches below.
                rightAnswerView = null;
                if (!answers.Contains(rightAnswer))
                {
                    answers.Add(rightAnswer);
                }
                // -1 shuffles. Otherwise the correct entity swaps places with the entry at
                // forceCorrectAnswerNr.
                if (forceCorrectAnswerNr == -1)
                {
                    Random rnd = new Random();
                    answers = answers.OrderBy((item) => rnd.Next()).ToList();

                }
                else
                {
                    // Example: [X, R, Y, Z] with forceCorrectAnswerNr 3 puts Z at R's old index 1
                    // and R at 3, giving [X, Z, Y, R]; the value must be a valid index.
                    answers[answers.IndexOf(rightAnswer)] = answers[forceCorrectAnswerNr];
                    answers[forceCorrectAnswerNr] = rightAnswer;
                }
                this.answers = answers;

                GridWithImage.IsVisible = withBigImage;
                GridWithOutImage.IsVisible = !withBigImage;

                // The image grid needs exactly four answers; otherwise both grids stay hidden and
                // the answers are still stored.
                if (answers.Count != 4 && withBigImage)
                {
                    GridWithImage.IsVisible = false;
                    GridWithOutImage.IsVisible = false;
                    return;
                }

                if (withBigImage)
                {
                    // Reference comparison; the last matching index wins.
                    if (answers[0] == rightAnswer)
                    {
                        rightAnswerView = RSIVA;
                    };
                    if (answers[1] == rightAnswer)
                    {
                        rightAnswerView = RSIVB;
                    }
                    if (answers[2] == rightAnswer)
                    {
                        rightAnswerView = RSIVC;
                    }
                    if (answers[3] == rightAnswer)
                    {
                        rightAnswerView = RSIVD;
                    }

                    RSIVA.Image = answers[0].Image;
                    RSIVB.Image = answers[1].Image;
                    RSIVC.Image = answers[2].Image;
                    RSIVD.Image = answers[3].Image;

                    // Labels appear under tiles only when withName is set.
                    RSIVA.Description = (withName) ? answers[0].Label : "";
                    RSIVB.Description = (withName) ? answers[1].Label : "";
                    RSIVC.Description = (withName) ? answers[2].Label : "";
                    RSIVD.Description = (withName) ? answers[3].Label : "";
                    RSIVA.Reset();
                    RSIVB.Reset();
                    RSIVC.Reset();
                    RSIVD.Reset();
                }
                else
                {
                    // Buttons beyond the answer count are reset but get no entity.
                    int count = answers.Count;
                    for(int i = 0; i < 4; i++)
                    {
                        AnswerButton view = i==0? EPVA : i == 1 ? EPVB:i==2? EPVC:EPVD;
                        Entity answer = count > i ?answers[i]:null;
                        view.Reset();
                        if (answer != null && answer == rightAnswer)
                        {
                            rightAnswerView = view;
                        }
                        // Without a property the button shows the whole entity. With one, it shows
                        // that property's values, and a button whose answer lacks the property
                        // keeps only its reset state.
                        if (answerPropertie == null)
                        {
                            if (answer != null)
                            {
                                view.ElementEntity = answer;
                            }
                            view.ShowImage = image;
                        }
                        else
                        {
                            if (answer != null && answer.CLAIMS.ContainsKey(answerPropertie))
                            {
                                List<Value> values = answer.CLAIMS[answerPropertie];
                                // The two calls render the same values joined by " & ", differing
                                // only in the last flag; one becomes the main text and the other
                                // the subtitle.
                                String text = Value.NiceString(values, " & ", false);
                                String description = Value.NiceString(values, " & ", true);
                                // When the plain text already contains the description, this
                                // button shows no subtitle.
                                bool withDescription = showDescription && !text.ToLower().Contains(description.ToLower());

                                // A subtitle is shown only for exactly one value, and only when
                                // showDescription allows it.
                                if (values.Count == 1 && withDescription)
                                {
                                    view.MainLabelText=(text);
                                    view.SubLabelText=(description);
                                }
                                else
                                {
                                    view.MainLabelText=(text);
                                    view.SubLabelText=("");
                                }
                                
                                view.ShowImage = false;
                            }
                        }
                    }
                }
            });

        }
    }
}
