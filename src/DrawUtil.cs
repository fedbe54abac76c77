/*
 * Mixes one color toward another, channel by channel, as an extension method on Color.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BatteryLink
{
	public static class DrawUtil
	{
		public static Color Blend(this Color srcColor, Color destColor, int percentage)
		{
			// For example, R 0 toward 200 at 25 gives 0 + 200*25/100 = 50; the integer math
			// truncates, and alpha is not carried into the result.
			int R = srcColor.R + ((destColor.R - srcColor.R) * percentage / 100);
			int G = srcColor.G + ((destColor.G - srcColor.G) * percentage / 100);
			int B = srcColor.B + ((destColor.B - srcColor.B) * percentage / 100);

			return Color.FromArgb(R, G, B);
		}
	}
}
