// A plain stand-in of the chart control for Mono (whose own is unimplemented), written for this
// program, with only the members the program calls.
using System;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AxisEnabled
    {
        Auto, True, False
    }

    public enum AxisType
    {
        Primary, Secondary
    }

    public enum ChartDashStyle
    {
        NotSet, Dash, DashDot, DashDotDot, Dot, Solid
    }

    public enum Docking
    {
        Top, Right, Bottom, Left
    }

    public enum GradientStyle
    {
        None, LeftRight, TopBottom, HorizontalCenter, VerticalCenter
    }

    public enum LegendCellType
    {
        Text, SeriesSymbol, Image
    }

    public enum LegendSeparatorStyle
    {
        None, Line
    }

    /// <summary>Area is drawn filled below its line, every other type as a line.</summary>
    public enum SeriesChartType
    {
        Line, FastLine, Area
    }

    public enum ChartValueType
    {
        Auto, Double
    }

    [Flags]
    public enum AreaAlignmentOrientations
    {
        None = 0, Vertical = 1, Horizontal = 2, All = Vertical | Horizontal
    }

    [Flags]
    public enum LabelAutoFitStyles
    {
        None = 0, IncreaseFont = 1, DecreaseFont = 2, StaggeredLabels = 4, WordWrap = 64
    }

    public enum ChartImageFormat
    {
        Jpeg, Png, Bmp
    }
}
