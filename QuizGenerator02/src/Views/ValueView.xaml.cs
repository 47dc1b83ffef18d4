/*
 * Shows one value's label, in bold, in TitelLabel. InitializeComponent must run first because it
 * creates that label from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuizGenerator02.Structure;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValueView : ContentView
    {
        public ValueView(Value v)
        {
            InitializeComponent();

            TitelLabel.Text = v.GetLabel();
            TitelLabel.FontAttributes = FontAttributes.Bold;
        }
    }
}
