// A plain stand-in of the chart control for Mono (whose own is unimplemented), written for this
// program, with only the members the program calls.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Drawn as rows of its custom items at the top of the chart.</summary>
    public class Legend : ChartNamedElement
    {
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Docking Docking { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public LegendSeparatorStyle HeaderSeparator { get; set; }
        public Color HeaderSeparatorColor { get; set; }
        public bool IsTextAutoFit { get; set; }
        public LegendSeparatorStyle ItemColumnSeparator { get; set; }
        public Color ItemColumnSeparatorColor { get; set; }
        public Color TitleSeparatorColor { get; set; }
        public LegendItemsCollection CustomItems { get; } = new LegendItemsCollection();
    }

    public class LegendCollection : ChartNamedElementCollection<Legend>
    {
    }

    public class LegendItem : ChartNamedElement
    {
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public Color Color { get; set; }
        public LegendCellCollection Cells { get; } = new LegendCellCollection();
    }

    public class LegendItemsCollection : Collection<LegendItem>
    {
    }

    public class LegendCell : ChartNamedElement
    {
        public LegendCellType CellType { get; set; }
        public Color ImageTransparentColor { get; set; }
        /// <summary>Name of an image in the chart's Images.</summary>
        public string Image { get; set; }
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
        public string Text { get; set; }
    }

    public class LegendCellCollection : ChartNamedElementCollection<LegendCell>
    {
    }

    public class NamedImage : ChartNamedElement
    {
        public NamedImage(string name, Image image)
        {
            Name = name;
            Image = image;
        }

        public Image Image { get; set; }
    }

    public class NamedImageCollection : ChartNamedElementCollection<NamedImage>
    {
    }

    public class HitTestResult
    {
        /// <summary>The legend item under the point, or null.</summary>
        public object Object { get; set; }
    }
}
