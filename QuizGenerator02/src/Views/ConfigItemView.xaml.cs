/*
 * Builds one settings row from either an Entity, passed to SetEntity, or a Propertie, passed to
 * the constructor, and fills both labels through InitView. CheckBoxIsTrue keeps the IsEnabaled
 * flag of whichever item is held in step with the switch. For a Propertie, the title starts with a
 * difficulty score made from its distinct value count and its use count, each divided by the
 * entity count.
 */
using QuizGenerator02.Structure;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigItemView : ContentView
    {
        private Entity entity;
        private Propertie propertie;
        private long difficulty;


        public bool AllowEdit
        {
            get => EnabledCheckBox.IsEnabled;
            set => EnabledCheckBox.IsEnabled = value;
        }

        public bool CheckBoxIsTrue
        {
            get => EnabledCheckBox.IsToggled;
            set
            {
                EnabledCheckBox.IsToggled = value;
                if (entity != null)
                {
                    entity.IsEnabaled = value;
                }
                if (propertie != null)
                {
                    propertie.IsEnabaled = value;
                }
            }
        }
        public ConfigItemView()
        {
            InitializeComponent();
        }

        public void SetEntity(Entity entity)
        {
            this.entity = entity;
            InitView(entity.getWeight() + " " + entity.GetLabel(false, false), entity.GetDescription(false, false));

        }
        public ConfigItemView(Propertie p, List<Value> values, long entitiesCount)
        {
            // Adding one makes the divisor at least one when a count of zero is passed.
            entitiesCount++;
            propertie = p;
            InitializeComponent();
            var valLbl = "";
            var valCnt = 0;

            foreach (var value in values.Distinct())
            {
                valLbl += value.GetLabel(false, false) + "; ";
                valCnt++;
            }
            var pTotalUses = (double)p.Uses / entitiesCount;
            var avgValuesPerPropertyUse = (double)valCnt / entitiesCount;
            // Example: entitiesCount 9 becomes 10, Uses 5 gives 0.5 and two distinct values give
            // 0.2, so 0.2 / 50 * 10000 = 40.
            difficulty = (long)(avgValuesPerPropertyUse / (pTotalUses * 100d) * 100 * 100);
            InitView(difficulty + "(" + string.Format("{0:0.00}", avgValuesPerPropertyUse) + "/" + string.Format("{0:0.00}", pTotalUses) + ")(ValCount:" + valCnt + "/PUses:" + p.Uses + ") " + p.GetLabel(false, false), valLbl);
        }

        private void InitView(string label, string description)
        {
            // A 51-character description is kept whole, and anything longer is cut to 50
            // characters.
            if (description != null && description.Length > 51)
            {
                description = description.Substring(0, 50);
            }
            // The handler sends user toggles through CheckBoxIsTrue, so the held item's flag
            // follows the switch.
            EnabledCheckBox.Toggled += (sender, e) => { CheckBoxIsTrue = EnabledCheckBox.IsToggled; };
            NameLabel.Text = label;
            DescriptionLabel.Text = description;
        }
    }
}
