/*
 * Stand-in for CarouselView.FormsPlugin: it keeps the items and the position, shows the item at
 * the position through the item template, and raises Scrolled and PositionSelected when the
 * position changes, as a swipe would.
 */
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal, Vertical }

    public enum ScrollDirection { Left, Right, Up, Down }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public double NewValue { get; set; }
        public ScrollDirection Direction { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        IEnumerable itemsSource;
        int position;

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;
        public event EventHandler<ScrolledEventArgs> Scrolled;

        public CarouselViewOrientation Orientation { get; set; }
        public int InterPageSpacing { get; set; }
        public bool ShowIndicators { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; ShowItem(); }
        }

        public int Count => itemsSource?.Cast<object>().Count() ?? 0;

        public int Position
        {
            get => position;
            set
            {
                int old = position;
                position = value;
                ShowItem();
                // Scrolled always reports NewValue 100 and PositionSelected fires even when the
                // value is unchanged; the plugin reports scroll progress as a swipe goes, and
                // Orientation, spacing and indicators have no effect here.
                Scrolled?.Invoke(this, new ScrolledEventArgs { NewValue = 100, Direction = value < old ? ScrollDirection.Right : ScrollDirection.Left });
                PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = value });
            }
        }

        void ShowItem()
        {
            // Only the item at Position gets a view, made anew from ItemTemplate on each change.
            object item = itemsSource?.Cast<object>().ElementAtOrDefault(position);
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var view = (View)ItemTemplate.CreateContent();
            view.BindingContext = item;
            Content = view;
        }
    }
}
