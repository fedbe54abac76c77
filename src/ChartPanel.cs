using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace BatteryLink
{
    /// <summary>
    /// Chart actions shared by the chart views.
    /// </summary>
    public static class ChartPanel
    {
        /// <summary>
        /// Asks where to save, suggesting prefix + date and time + ".png", and saves the chart's
        /// image there.
        /// </summary>
        public static void CaptureChart(string prefix, Chart chart)
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.FileName = prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
                sfd.Filter = "PNG files (*.png)|*.png";
                sfd.RestoreDirectory = true;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    chart.SaveImage(sfd.FileName, ChartImageFormat.Png);
                }
            }
        }
    }
}
