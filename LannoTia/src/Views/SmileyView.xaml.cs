/*
 * Shows a smiley image as feedback when the preference allows, either a fixed name or the next one
 * in a rotation that all instances share.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmileyView : ContentView
    {
        /// <summary>
        /// Static, so each new view continues the same rotation.
        /// </summary>
        static int count = 0;
        static Assembly assembly;

        public static string[] smilies = { "cheeky", "cool", "detective", "fun", "grinning", "happy", "kiss", "laughing", "love", "lovegirl", "nerd", "relaxed", "smile" };

        string std;
        public SmileyView()
        {
            InitializeComponent();

            NewSmiley();
        }

        public SmileyView(string std = null)
        {
            InitializeComponent();

            this.std = std;

            NewSmiley();
        }

        public void NewSmiley()
        {
            // When disabled, the image stays unset and the rotation does not advance.
            if (!RSPrefs.ShowSmiley)
                return;

            // Incremented before indexing, so the first smiley is "cool"; at count 13, 13 % 13 = 0
            // gives "cheeky".
            count++;

            string whichSmiley = string.IsNullOrEmpty(std) ? smilies[count % smilies.Length] : std;

            SmileyImageView.Source = ImageSource.FromResource("LannoTia.DataPreview.smile_" + whichSmiley + ".png", typeof(Pages.RSPage).GetTypeInfo().Assembly);
        }
    }
}
