using System;
using System.Windows.Forms.DataVisualization.Charting;

namespace BatteryLink
{
    /// <summary>
    /// Axis labels of the monitor chart: about five custom labels spread evenly over a range.
    /// </summary>
    public static class ChartUtil
    {
        private const int LabelCount = 5;

        /// <summary>
        /// Replaces the axis's labels with evenly spaced values from Minimum to Maximum, written
        /// with the unit's prefix (for example "1.5kΩ"). Does nothing while the axis has no range.
        /// </summary>
        public static void GetValueLabel(Axis axis, Unit.UnitType unit)
        {
            double min = axis.Minimum;
            double max = axis.Maximum;
            if (double.IsNaN(min) || double.IsNaN(max) || double.IsInfinity(min) || double.IsInfinity(max) || min == max)
            {
                return;
            }
            double step = (max - min) / (LabelCount - 1);
            axis.CustomLabels.Clear();
            for (int i = 0; i < LabelCount; i++)
            {
                double value = min + step * i;
                // A value that is zero but for rounding would get a far too small prefix.
                if (Math.Abs(value) < Math.Abs(step) * 1e-9)
                {
                    value = 0;
                }
                AddLabel(axis, value, step, Unit.GetStringValue(unit, value));
            }
        }

        /// <summary>
        /// Replaces the X axis's labels with elapsed times between min and max seconds. The labels
        /// lie on whole seconds, since the text shows whole seconds.
        /// </summary>
        public static void GetElapseTimeLabel(double min, double max, Axis axis)
        {
            if (double.IsNaN(min) || double.IsNaN(max) || double.IsInfinity(min) || double.IsInfinity(max) || min >= max)
            {
                return;
            }
            double step = Math.Max(1, Math.Ceiling((max - min) / (LabelCount - 1)));
            axis.CustomLabels.Clear();
            for (double value = Math.Ceiling(min); value <= max; value += step)
            {
                AddLabel(axis, value, step, Unit.GetStringElapseTime(value, max));
            }
        }

        private static void AddLabel(Axis axis, double value, double step, string text)
        {
            axis.CustomLabels.Add(new CustomLabel
            {
                FromPosition = value - step / 2,
                ToPosition = value + step / 2,
                Text = text
            });
        }
    }
}
