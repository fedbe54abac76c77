// A plain stand-in of the chart control for Mono (whose own is unimplemented), written for this
// program, with only the members the program calls.
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Base of the elements that collections look up by name.</summary>
    public abstract class ChartNamedElement
    {
        public string Name { get; set; }
    }

    /// <summary>A list of named elements with a name indexer (null when no element has the name).</summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        public T this[string name]
        {
            get { return this.FirstOrDefault(item => item.Name == name); }
        }
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public object Tag { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint { XValue = xValue, YValues = new[] { yValue } });
            return Count - 1;
        }
    }

    public class Series : ChartNamedElement
    {
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; } = 1;
        public bool Enabled { get; set; } = true;
        public AxisType YAxisType { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
    }
}
