/*
 * Converts Xamarin.Forms colours to ARGB hex strings and builds linear colour ramps. Both scale
 * the 0–1 channel values to 0–255.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LannoTia.Tools
{
    public class ColorTools
    {
		/// <summary>
		/// Produces #AARRGGBB with alpha first, the 8-digit form that Color.FromHex reads back.
		/// Channels are truncated, so 0.5 becomes 127 (7F), and opaque red gives #FFFF0000.
		/// </summary>
		public static String GetHexString(Color color)
		{
			var red = (int)(color.R * 255);
			var green = (int)(color.G * 255);
			var blue = (int)(color.B * 255);
			var alpha = (int)(color.A * 255);
			return $"#{alpha:X2}{red:X2}{green:X2}{blue:X2}";
		}

		
		/// <summary>
		/// Returns `steps` colours that begin at `start` and move toward `end` without reaching it.
		/// For example, black to white in 4 steps gives a step of 63.75, truncated per index to 0,
		/// 63, 127 and 191. Zero or negative `steps` yields an empty list.
		/// </summary>
		public static List<Color> GetColorsBetween(Color start, Color end, int steps)
		{
			var colors = new List<Color>();

			var startAlpha = start.A * 255;
			var startRed = start.R * 255;
			var startGreen = start.G * 255;
			var startBlue = start.B * 255;

			var endAlpha = end.A * 255;
			var endRed = end.R * 255;
			var endGreen = end.G * 255;
			var endBlue = end.B * 255;

			var stepAlpha = (endAlpha - startAlpha) / steps;
			var stepRed = (endRed - startRed) / steps;
			var stepGreen = (endGreen - startGreen) / steps;
			var stepBlue = (endBlue - startBlue) / steps;

			for (var i = 0; i < steps; i++)
			{
				var newAlpha = startAlpha + (int)(stepAlpha * i);
				var newRed = startRed + (int)(stepRed * i);
				var newGreen = startGreen + (int)(stepGreen * i);
				var newBlue = startBlue + (int)(stepBlue * i);

				colors.Add(Color.FromRgba(newRed / 255, newGreen / 255, newBlue / 255, newAlpha / 255));
			}

			return colors;
		}

	}
}
