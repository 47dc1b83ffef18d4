/*
 * Code-behind for the card: each property reads and writes a named XAML element, so it only works
 * after InitializeComponent has run. The transparent button, declared last in the grid, sits above
 * every layer and catches all touches. Its presses and releases are forwarded as events only while
 * IsClickable is true, and a press also fades the gradient layer.
 */
using LannoTia.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradientFrameStack : ContentView
    {
        public Color StartColor { get => GradientView.StartColor; set => GradientView.StartColor = value; }
        public Color EndColor { get => GradientView.EndColor; set => GradientView.EndColor = value; }
        public Color BGColor { get => ColorGrid.BackgroundColor; set => ColorGrid.BackgroundColor = value; }
        public float CornerRadius { get => FrameView.CornerRadius; set => FrameView.CornerRadius = value; }
        public bool HasShadow { get => FrameView.HasShadow; set => FrameView.HasShadow = value; }
        /// <summary>
        /// Live child lists, so added views land directly in the layer drawn under or over the
        /// gradient.
        /// </summary>
        public IList<View> BehindChildren => BehindContent.Children;
        public IList<View> BeforeChildren => BeforeContent.Children;

        public delegate void GradiDelegate();
        public event GradiDelegate Released;
        public event GradiDelegate Pressed;

        /// <summary>
        /// Read inside each handler, so changing it affects the next press without rewiring events.
        /// </summary>
        private bool isClickable = true;
        public bool IsClickable { get => isClickable; set => isClickable = value; }

        public GradientFrameStack()
        {
            InitializeComponent();

            TheButton.Released += (e,v) =>
            {
                if (isClickable)
                {
                    Released?.Invoke();
                }
            };
            TheButton.Pressed += (e, v) =>
            {
                if (isClickable)
                {
                    Pressed?.Invoke();
                    // Not awaited, so the handler returns while the fade runs; PressAnimation
                    // catches its own exceptions.
                    PressAnimation();
                }
            };
        }

        private async Task PressAnimation(bool force = false)
        {
            if (!isClickable && !force)
                return;

            try
            {
                await GradientView.FadeTo(0.5, 100);
                await GradientView.FadeTo(1, 400);
            }
            catch(Exception ex)
            {
                Log.Trace(ex.Message);
            }
        }
    }
}
