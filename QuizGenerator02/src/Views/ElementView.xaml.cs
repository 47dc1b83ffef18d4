/*
 * A Xamarin.Forms view that shows one Entity: its title, an optional description, an image found
 * by the entity's Id, and a PropertieView for each entry in its CLAIMS. Content is filled only
 * when the entity's init flag is true; otherwise just the hidden debug label gets text. Collapse
 * hides or shows the property list and its scroll view together.
 */
using QuizGenerator02.Structure;
using System.Collections.Generic;
using QuizGenerator02.Tools;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementView : Xamarin.Forms.ContentView{
        
        Entity ev;

        /// <summary>
        /// Backing field for Collapse, starting false; only the setter changes the layouts'
        /// visibility.
        /// </summary>
        bool collapse = false;
        public bool Collapse {
            get { return this.collapse; }
            set {
                this.collapse = value;
                this.PropertieStackLayout.IsVisible = !this.collapse;
                this.ScrollViewProps.IsVisible = !this.collapse;
            }
        } 
        public ElementView(Entity ev) {
            InitializeComponent();

            this.ev = ev;
            this.DebugLabel.IsVisible = false;
            this.DebugLabel.Text = "DebugId: " + ev.Id;
            if (ev.init) {
                this.TitelIndicator.IsVisible = false;
                refreshTitleAndDescription();

                // For example, Id 7 gives the file name "img7.jpg", which PlatformTools.GetPath
                // turns into a full path.
                string pathName = PlatformTools.GetPath("img" + ev.Id + ".jpg");

                this.ImageView.Source = pathName;

                // Views are added in the dictionary's enumeration order.
                foreach (KeyValuePair<Propertie, List<Value>> editPropertie in ev.CLAIMS) {
                    PropertieView propertieView = new PropertieView(editPropertie.Key, editPropertie.Value);
                    this.PropertieStackLayout.Children.Add(propertieView);

                }
            }
        }

        void refreshTitleAndDescription() {
            this.TitelLabel.IsVisible = true;
            this.TitelLabel.Text = ev.GetLabel(false, false, null);
            string desc = ev.GetDescription(false, false, null);
            // When the description is null, DescriptionLabel keeps its current visibility and
            // text.
            if (desc != null) {
                this.DescriptionLabel.IsVisible = true;
                this.DescriptionLabel.Text = desc;
            }
        }
    }
}
