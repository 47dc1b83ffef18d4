/*
 * Builds a view from a property and its values: the property's label goes into NameLabel, and one
 * ValueView per value is added to ValuesStackLayout in list order.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuizGenerator02.Structure;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PropertieView : ContentView
    {
        public PropertieView(Propertie propertie, List<Value> values)
        {
            InitializeComponent();

            NameLabel.Text = propertie.GetLabel();
            
            // An empty list leaves ValuesStackLayout with no added children; only the name is
            // shown.
            foreach (Value v in values)
            {
                ValuesStackLayout.Children.Add(new ValueView(v));
            }
        }
    }
}
