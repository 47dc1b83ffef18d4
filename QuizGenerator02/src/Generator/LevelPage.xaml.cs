/*
 * Lists quiz levels as a LevelGenerator produces them, one collapsible row per level under a
 * running header. Each new level is recorded and queued as a row on the main thread; on finish the
 * list is cleared and rebuilt from the final set. Closures in the constructor share the row
 * number, question total and start time.
 */
using QuizGenerator02.QuizStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Generator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LevelPage : ContentPage
    {
        public LevelPage()
        {
            InitializeComponent();

            LevelGenerator Generator = new LevelGenerator();

            // These are shared by the closures below and changed only inside main-thread
            // callbacks, so numbering follows the order the queued rows run.
            int i = 1;
            int qCount = 0;

            List<Level> level = new List<Level>();

            var startTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            void OnSomeEvent(Level l)
            {
                // The level is added at once on the raising thread, outside the queue, so the
                // header's level count can run ahead of the rows shown.
                level.Add(l);
                AddLevel(l);
            }

            // Rebuilds the whole list from the final set, resetting the row number to 1 and the
            // question count to 0. The reset is queued on the main thread behind the rows already
            // queued, so none of them is added after it.
            void onFinish(List<Level> levels)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    i = 1;
                    qCount = 0;
                    DebugStackLayout.Children.Clear();
                });
                foreach (var l in levels)
                {
                    AddLevel(l);
                }

            }
            void AddLevel(Level l)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Each row puts the toggle button and summary side by side above the hidden
                    // question list, tinted with the level color.
                    StackLayout hrz = new StackLayout() { Orientation = StackOrientation.Vertical };
                    StackLayout vrt = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    Button b = new Button() { Text = "+" };
                    StackLayout sL = new StackLayout() { IsVisible = false };
                    Label label = new Label();

                    b.Clicked += (object e, EventArgs v) =>
                    {
                        sL.IsVisible = !sL.IsVisible;
                        b.Text = sL.IsVisible ? "-" : "+";

                        int LCount = 1;
                        // Question labels are built on each expand and dropped on collapse, so
                        // their numbering restarts at 1 every time.
                        if (sL.IsVisible)
                        {                           
                            foreach (var q in l.Questions)
                            {
                                sL.Children.Add(new Label() { Text = (LCount++).ToString() + ": " + q.FormatString(true), LineBreakMode = LineBreakMode.TailTruncation});
                            }
                        }
                        else
                        {
                            sL.Children.Clear();
                        }
                    };

                    hrz.Children.Add(vrt);
                    hrz.Children.Add(sL);

                    hrz.BackgroundColor = l.LevelColor;

                    vrt.Children.Add(b);
                    vrt.Children.Add(label);

                    label.Text = (i++).ToString() + ": " + l.ToShortString();

                    DebugStackLayout.Children.Add(hrz);

                    qCount += l.Questions.Count;

                    // The hour estimate uses integer math: 1440 questions give 1440*5/60/60 = 2,
                    // shown as "~2h".
                    DebugHead.Text = (DateTimeOffset.Now.ToUnixTimeMilliseconds() - startTime).ToString() + "ms Level:" +
                        level.Count().ToString() + " Q:" + qCount.ToString() + " ~" + (int)((qCount * 5) / 60 / 60) + "h";
                });
            }

            // Handlers are attached before Generate, so levels raised during that call reach them.
            Generator.NewLevelEvent += OnSomeEvent;
            Generator.Finished += onFinish;

            Generator.Generate(this);
        }
    }
}
