/*
 * Fills a preview card from an Entity, showing its picture, label, description and aliases, with a
 * transparent button laid over the whole card to catch taps. All setup runs in InitEntity, called
 * by the full constructor or by setting ElementEntity; ShowImage afterwards only switches the
 * image view between picture and short text.
 */
using QuizGenerator02.RSPages;
using QuizGenerator02.Structure;
using LannoTia.Tools;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementPreviewView : ContentView
    {
        Entity entity;
        public Entity ElementEntity { 
            get => entity;
            set
            {
                entity = value;
                // InitEntity runs with its defaults here: label shown, card clickable, image
                // shown.
                InitEntity(entity);
            }
        }

        bool showImage = false;
        bool clickHandlersAdded;
        public bool ShowImage {
            private get => showImage;
            set
            {
                showImage = value;
                MainRsImageView.ShortText = entity.getShortLabel();
                MainRsImageView.OnlyText = !showImage; 
            }
        }

        public ElementPreviewView()
        {
            InitializeComponent();
        }

        public ElementPreviewView(Entity entity, bool showLabel = true, bool clickable = true, string alternativeLabel = null)
        {
            InitializeComponent();
            InitEntity(entity, showLabel, clickable, alternativeLabel);

        }

        private void InitEntity(Entity entity, bool showLabel = true, bool clickable = true, string alternativeLabel = null, bool showEImage = true)
        {
            this.entity = entity;
            if (showEImage)
                showImage = true;

            if(showImage)
                MainRsImageView.Image = "QuizData.Data.img" + entity.Id + ".jpg";
            MainRsImageView.InfoUrlTitle = entity.GetLabel() + " - Source";

            MainRsImageView.ShortText = entity.getShortLabel();

            if (clickable && !clickHandlersAdded)
            {
                // The handlers are added once and open the entity the card shows at the time.
                clickHandlersAdded = true;
                // The animation runs on Pressed and navigation on Released, so the click effect
                // starts at touch and the detail page opens when the finger lifts.
                MainButton.Released += (s, e) =>
                {
                    RSDetailPage f = new RSDetailPage();
                    f.DetailEntity = this.entity;
                    Navigation.PushAsync(f);
                };

                MainButton.Pressed += (s, e) =>
                {
                    Animations.ClickAnimation(MainGrid);
                };
            }

            double min = DeviceDisplay.MainDisplayInfo.Width;
            double height = DeviceDisplay.MainDisplayInfo.Height;

            min = min < height ? min : height;

            // Pixels are divided by density to get device-independent units, then quartered:
            // 1080x1920 at density 3 gives 1080 / 3 / 4 = 90.
            MainAbsoluteLayout.HeightRequest = min / DeviceDisplay.MainDisplayInfo.Density / 4;

            NameLabel.Text = showLabel ? alternativeLabel == null ? entity.GetLabel() : alternativeLabel : entity.GetDescription();
            // With an alternative label, NameDescription and AliasLabel keep their XAML values.
            if(alternativeLabel == null)
            {
                NameDescription.Text = showLabel ? entity.GetDescription() : "";
                AliasLabel.Text = entity.GetAliases(6);
            }

            InvalidateLayout();
        }
    }
}
