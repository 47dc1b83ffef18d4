/*
 * Draws a row of equal-width boxes that serves either as a one-second-per-box countdown or as a
 * tally of right and wrong answers. Init rebuilds the boxes on the main thread and sets stop, and
 * StartCountDown and SetBV index into the boxes it builds. StartCountDown chains one call per
 * second, lighting boxes from the last index down to 0, and raises FinishedEvent one second after
 * box 0. The stop flag and run counter, shared with PauseCountDown and Init, let any pending tick
 * end its chain.
 */
using LannoTia.Tools;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorBar : ContentView
    {
        /// <summary>
        /// Box i sits in grid column i, so list indexes and column numbers match.
        /// </summary>
        private List<BoxView> boxViews = new List<BoxView>();
        /// <summary>
        /// Set by Init; it is both the box count and the countdown's starting seconds, and SetBV
        /// scales its shades by it.
        /// </summary>
        private int max;
        private bool timer;
        /// <summary>
        /// Set by Init and PauseCountDown and cleared only by a forced start; a tick that sees it
        /// set ends its chain.
        /// </summary>
        private bool stop;
        /// <summary>
        /// Counts the forced starts; a countdown chain of an earlier start ends at its next tick.
        /// </summary>
        private int run;

        public delegate void Finished();
        public event Finished FinishedEvent;
        private ColorBarType cbt;

        public enum ColorBarType
        {
            GreenToRed, RedToGreen, RightWrongAscending, RightWrongDescending
        }

        public string LeftText
        {
            // These write-only setters queue the change on the main thread, so callers on any
            // thread can set the labels.
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LeftLabel.Text = value;
                });
            }
        }
        public string RightText
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    RightLabel.Text = value;
                });
            }
        }
        public string CenterText
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CenterLabel.Text = value;
                });
            }
        }

        public ColorBar(ColorBarType cbt, bool timer = false)
        {
            InitializeComponent();
            this.timer = timer; this.cbt = cbt;
        }

        public void Init(int max = 10)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.max = max;
                CenterText = "";
                BoxViewGrid.Children.Clear();
                BoxViewGrid.ColumnDefinitions.Clear();
                boxViews = new List<BoxView>();
                stop = true;
                for (int i = 0; i < max; i++)
                {
                    var boxView = new BoxView
                    {
                        BackgroundColor = Color.FromHex("#aaffffff"),
                        CornerRadius = 13
                    };
                    float percent = (float)i / (float)max;
                    switch (cbt)
                    {
                        case ColorBarType.GreenToRed:
                            // With max 10, box 0 gets (0, 2, 0), which Color clamps to pure green,
                            // box 5 gets yellow (1, 1, 0), and box 9 gets (1.8, 0.2, 0), clamped
                            // to nearly red.
                            boxView.BackgroundColor = new Color(2 * percent, 2 * (1 - percent), 0);
                            break;
                        case ColorBarType.RedToGreen:
                            boxView.BackgroundColor = new Color(2 * (1 - percent), 2 * percent, 0);
                            break;
                        case ColorBarType.RightWrongAscending:
                            boxView.BackgroundColor = Color.FromHex("#66ffffff");
                            break;
                        case ColorBarType.RightWrongDescending:
                            boxView.BackgroundColor = Color.FromHex("#66ffffff");
                            break;
                        default:
                            break;
                    }
                    BoxViewGrid.Children.Add(boxView, i, 0);
                    boxViews.Add(boxView);
                    // In timer mode boxes start faint, and each countdown tick brings one back to
                    // full opacity.
                    if (timer)
                        boxView.Opacity = 0.1;
                    // Equal star widths split the row evenly among the boxes.
                    BoxViewGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                }
            });
        }

        public void PauseCountDown()
        {
            stop = true;
        }

        public async void StartCountDown(int count = -1, bool force = true)
        {
            if (force)
            {
                stop = false;
                run++;
            }
            int thisRun = run;
            if (stop)
            {
                return;
            }
            // A forced start always restarts from max: with max 10 it shows 10s, then one second
            // later shows 9s and lights box 9, and so on down to box 0.
            if (count == -1 | force)
            {
                CenterText = max.ToString() + "s";
                count = max - 1;
            }

            await Task.Delay(1000);
            // Vibration lengthens over the last five ticks, from 100 ms at count 4 to 300 ms at
            // count 0.
            if (count < 5)
            {
                RSVibration.Vibrate(300 - (count * 50));
            }
            // The check runs after the delay because Init, PauseCountDown or a newer forced start
            // may have run during it.
            if (stop || thisRun != run)
            {
                return;
            }
            CenterText = count.ToString() + "s";
            boxViews[count].Opacity = 1;
            if (count == 0)
            {
                await Task.Delay(1000);
                if (stop || thisRun != run)
                {
                    return;
                }
                FinishedEvent();
            }
            else
            {
                // Each tick schedules the next without awaiting it; a later forced start ends this
                // chain.
                StartCountDown(--count, false);
            }
        }

        public void SetBV(int nr, bool right)
        {
            // Later boxes get darker shades: with max 10, box 0 gets green 0.8 or red 1.0, and box
            // 9 gets green 0.53 or red 0.73.
            float shade = 1 - (float)nr / (float)max;
            // An nr of -1 colors nothing and only highlights box 0 as the next one.
            if (nr != -1)
            {
                boxViews[nr].BackgroundColor = right ? new Color(0, shade * 0.3f + 0.5f, 0) : new Color(shade * 0.3f + 0.7f, 0, 0);
                Animations.FadeOutAndIn(boxViews[nr], 2);
            }
            // Highlights the box after nr, unless nr is the last box.
            if (nr + 1 < boxViews.Count)
            {
                boxViews[nr + 1].BackgroundColor = Color.FromHex("#eeffffff");
            }
        }

    }
}
