/*
 * Runs short opacity and background animations on Xamarin.Forms views through FadeTo, and every
 * helper catches any exception and passes its message to Log.Trace instead of letting it escape.
 * The async void helpers are fire-and-forget, so callers cannot await them. FadeIn, FadeOut and
 * FadeToColor return a Task, so callers can await them to run one animation after another.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Timers;

namespace LannoTia.Tools
{
    public class Animations
    {
        /// <summary>
        /// Dips to 75% opacity in 100 ms, then returns to full opacity over 400 ms. Control goes
        /// back to the caller at the first await, so a tap handler is not held up.
        /// </summary>
        public static async void ClickAnimation(VisualElement v)
        {
            try
            {
                await v.FadeTo(0.75, 100);
                await v.FadeTo(1, 400);
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
        }


        /// <summary>
        /// After a 2 s pause, pulses the view three times. Each cycle takes 1600 ms
        /// (0+300+250+500+250+300) and ends at opacity 0, so the view is left transparent about 6.8
        /// s after the call.
        /// </summary>
        public static async void FadeInAndOut(View v)
        {
            try
            {
                await Task.Delay(2000);
                for (int i = 0; i < 3; i++)
                {
                    // Snaps straight back to opaque, because the previous cycle ended at 0.
                    await v.FadeTo(1, 0);

                    await v.FadeTo(0, 300);
                    await v.FadeTo(1, 250);

                    await Task.Delay(500);

                    await v.FadeTo(1, 250);
                    await v.FadeTo(0, 300);
                }
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
        }

        /// <summary>
        /// Dims to 25% and back `repeat` times, at 500 ms per cycle, and ends fully opaque. A
        /// `repeat` of 0 or less does nothing after the 50 ms delay.
        /// </summary>
        public static async void FadeOutAndIn(View v, int repeat = 2)
        {
            try
            {
                await Task.Delay(50);
                for (int i = 0; i < repeat; i++)
                {
                    await v.FadeTo(1, 0);

                    await v.FadeTo(0.25, 250);

                    await v.FadeTo(1, 250);
                }
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
        }



        /// <summary>
        /// Shows the view at opacity 0 before fading, so it grows in instead of flashing at its old
        /// opacity. The finally block leaves it visible and opaque even if FadeTo throws.
        /// </summary>
        public static async Task FadeIn(View v, uint ms = 250)
        {
            try
            {
                v.Opacity = 0;
                v.IsVisible = true;
                await v.FadeTo(1, ms);
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
            finally
            {
                v.Opacity = 1;
                v.IsVisible = true;
            }
        }


        /// <summary>
        /// Forces the view visible and opaque first, so the fade always starts from full.
        /// </summary>
        public static async Task FadeOut(View v, uint ms = 250)
        {
            try
            {
                v.Opacity = 1;
                v.IsVisible = true;
                await v.FadeTo(0, ms);
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
            finally
            {
                v.IsVisible = false;
            }
        }

        /// <summary>
        /// Fades out over 250 ms so the colour swap is not seen, sets the new background, then
        /// fades to 0.75. The finally block then jumps opacity to 1 and forces the view visible.
        /// </summary>
        public static async Task FadeToColor(View v, Color color)
        {
            try
            {
                await v.FadeTo(0, 250);
                v.BackgroundColor = color;
                await v.FadeTo(0.75, 250);
                return;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
            }
            finally
            {
                v.IsVisible = true;
                v.Opacity = 1;
            }
        }




    }
}
