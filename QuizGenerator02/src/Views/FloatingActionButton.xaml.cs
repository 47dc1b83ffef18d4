/*
 * Wraps a button in a view that animates its frame and plays a click sound on press, then raises
 * Released once the click completes; FAText reads and writes the inner label's text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LannoTia.Views;
using LannoTia.Tools;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatingActionButton : ContentView
    {
        public string FAText { get => FAL.Text; set => FAL.Text = value;}
        public FloatingActionButton()
        {
            InitializeComponent();
            FABButton.Pressed += (e, v) =>
            {
                Animations.ClickAnimation(FABFrame);
                RSSound.Click.Play();
            };
            // With no handler attached, the click does nothing beyond the press feedback.
            FABButton.Clicked += (e, v) => Released?.Invoke();
        }
        public delegate void FabDelegate();
        public event FabDelegate Released;
    }
}
