/*
 * Stand-in for SkiaSharp.Views.Forms, the canvas view renderer: when the view is shown, or asked
 * to redraw, it raises PaintSurface on a real SkiaSharp surface of the view's size and keeps the
 * drawn picture.
 */
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) { Surface = surface; Info = info; }
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// The picture of the last paint.
        /// </summary>
        public SKImage Snapshot { get; private set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
                InvalidateSurface();
        }

        public void InvalidateSurface()
        {
            var info = new SKImageInfo(WidthRequest > 0 ? (int)WidthRequest : 300, HeightRequest > 0 ? (int)HeightRequest : 300);
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                Snapshot = surface.Snapshot();
            }
        }
    }
}
