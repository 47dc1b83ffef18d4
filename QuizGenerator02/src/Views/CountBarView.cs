/*
 * Builds a horizontal bar of ten equally wide coloured cells in a one-row grid, with a "left"
 * label over the first cell.
 */
using Xamarin.Forms;

namespace QuizGenerator02.Views
{
    public class CountBarView : ContentView
    {
        public enum CountBarType { GreenToRed, RedToGreen, RightWrongAscending, RightWrongDescending };

        public CountBarView(CountBarType cbt,bool timer = false)
        {
            var grd = new Grid { ColumnSpacing = 0 };
            grd.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var bvList = new System.Collections.Generic.List<BoxView>();
            float count = 10;
            for (int i = 0; i < count; i++)
            {
                var bv = new BoxView { Opacity = 0.75F };
                // val runs 0, 0.1 … 0.9 across the cells; doubling it makes one channel rise while
                // the other falls, e.g. i=3 gives red 0.6 and green 1.4 for GreenToRed.
                var val = (float)i / count;
                // Only the two gradient types set a colour; other types leave the cells
                // uncoloured.
                switch (cbt)
                {
                    case CountBarType.GreenToRed:
                        bv.BackgroundColor = new Color(2 * val, 2 * (1 - val), 0);
                        break;
                    case CountBarType.RedToGreen:
                        bv.BackgroundColor = new Color(2 * (1 - val), 2 * (val), 0);
                        break;
                }
                grd.Children.Add(bv, i, 0);
                bvList.Add(bv);
                // Equal star widths give the ten columns equal shares of the bar.
                grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            var lb = new Label { Text = "left"};
            // The label shares cell (0,0) with the first box and, being added later, draws over
            // it.
            grd.Children.Add(lb,0,0);
            Content = grd;
        }
    }
}
