// A plain stand-in of the chart control for Mono (whose own is unimplemented), written for this
// program, with only the members the program calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A rectangle in percent of its container; automatic while it has no size.</summary>
    public class ElementPosition
    {
        public ElementPosition()
        {
        }

        public ElementPosition(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool Auto { get { return Width <= 0 || Height <= 0; } }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        internal RectangleF Within(RectangleF r)
        {
            return new RectangleF(r.X + r.Width * X / 100, r.Y + r.Height * Y / 100, r.Width * Width / 100, r.Height * Height / 100);
        }
    }

    /// <summary>Enable3D draws the area's series filled below their lines; there is no real 3D.</summary>
    public class Area3DStyle
    {
        public bool Enable3D { get; set; }
    }

    public class ChartArea : ChartNamedElement
    {
        internal Chart Chart { get; set; }

        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Axis AxisX2 { get; } = new Axis();
        public Axis AxisY2 { get; } = new Axis();
        public ElementPosition Position { get; set; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; set; } = new ElementPosition();
        public Area3DStyle Area3DStyle { get; } = new Area3DStyle();
        public AreaAlignmentOrientations AlignmentOrientation { get; set; }
        public bool IsSameFontSizeForAllAxes { get; set; }
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
        public ChartDashStyle BorderDashStyle { get; set; }
        public int BorderWidth { get; set; } = 1;
        public int ShadowOffset { get; set; }
        public Color ShadowColor { get; set; } = Color.FromArgb(128, 0, 0, 0);
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Sets Minimum/Maximum of AxisX, AxisY and AxisY2 to the data of the enabled series of this
        /// area; an axis without data keeps its values.
        /// </summary>
        public void RecalculateAxesScale()
        {
            List<Series> list = AreaSeries();
            Fit(AxisX, list, null);
            Fit(AxisY, list, AxisType.Primary);
            Fit(AxisY2, list, AxisType.Secondary);
        }

        private static void Fit(Axis axis, List<Series> list, AxisType? yAxis)
        {
            double min, max;
            if (DataRange(list, yAxis, out min, out max))
            {
                if (yAxis != null)
                {
                    Widen(ref min, ref max);
                }
                axis.Minimum = min;
                axis.Maximum = max;
            }
        }

        internal List<Series> AreaSeries()
        {
            return Chart == null ? new List<Series>() : Chart.Series.Where(s => s.Enabled && s.ChartArea == Name).ToList();
        }

        /// <summary>Range of the X values (yAxis null) or of the Y values of the series on the given Y axis.</summary>
        internal static bool DataRange(List<Series> list, AxisType? yAxis, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            foreach (Series s in list)
            {
                if (yAxis != null && s.YAxisType != yAxis.Value)
                {
                    continue;
                }
                foreach (DataPoint p in s.Points)
                {
                    double v = yAxis == null ? p.XValue : p.YValues[0];
                    if (!double.IsNaN(v) && !double.IsInfinity(v))
                    {
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
                }
            }
            return min <= max;
        }

        internal static void Widen(ref double min, ref double max)
        {
            if (min == max)
            {
                double pad = min == 0 ? 1 : Math.Abs(min) * 0.05;
                min -= pad;
                max += pad;
            }
        }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        private readonly Chart chart;

        internal ChartAreaCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
        }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.Black;
    }

    public class TickMark : Grid
    {
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>Before any Zoom the view is the axis's Minimum to Maximum.</summary>
    public class AxisScaleView
    {
        private readonly Axis axis;
        private double viewMinimum, viewMaximum;

        internal AxisScaleView(Axis axis)
        {
            this.axis = axis;
        }

        public bool IsZoomed { get; private set; }
        public double ViewMinimum { get { return IsZoomed ? viewMinimum : axis.Minimum; } }
        public double ViewMaximum { get { return IsZoomed ? viewMaximum : axis.Maximum; } }

        public void Zoom(double viewStart, double viewEnd)
        {
            viewMinimum = viewStart;
            viewMaximum = viewEnd;
            IsZoomed = true;
        }
    }

    /// <summary>Minimum/Maximum are NaN until set; NaN means the data range.</summary>
    public class Axis
    {
        internal Axis()
        {
            ScaleView = new AxisScaleView(this);
        }

        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public AxisEnabled Enabled { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public Grid MajorGrid { get; } = new Grid();
        public Grid MinorGrid { get; } = new Grid { Enabled = false };
        public TickMark MajorTickMark { get; } = new TickMark();
        public TickMark MinorTickMark { get; } = new TickMark { Enabled = false };
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public AxisScaleView ScaleView { get; private set; }
        public bool IsMarginVisible { get; set; } = true;
        public bool IsStartedFromZero { get; set; } = true;
        public int LabelAutoFitMinFontSize { get; set; } = 6;
        public int LabelAutoFitMaxFontSize { get; set; } = 10;
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public StripLinesCollection StripLines { get; } = new StripLinesCollection();
        /// <summary>When there are any, they replace the numeric labels.</summary>
        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();
    }

    /// <summary>Drawn as one line at IntervalOffset, with its text.</summary>
    public class StripLine
    {
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public double IntervalOffset { get; set; }
        public string Text { get; set; }
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Far;
        public StringAlignment TextLineAlignment { get; set; }
    }

    public class StripLinesCollection : Collection<StripLine>
    {
    }

    /// <summary>A label drawn at the middle of FromPosition and ToPosition.</summary>
    public class CustomLabel
    {
        public double FromPosition { get; set; }
        public double ToPosition { get; set; }
        public string Text { get; set; }
    }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
    }
}
