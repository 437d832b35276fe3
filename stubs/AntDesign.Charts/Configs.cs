// Stands in for the chart configs of the unserved package AntDesign.Charts (G2Plot options):
// only the options that the project sets; ChartSvg reads the fields, colours, stacking and radii.
using OneOf;

namespace AntDesign.Charts;

public interface IViewConfig
{
    OneOf<Label, object> Label { get; set; }
    Axis XAxis { get; set; }
    Axis YAxis { get; set; }
}

public interface IPlotConfig
{
    int? Width { get; set; }
    int? Height { get; set; }
    bool? AutoFit { get; set; }
}

public abstract class PlotConfig : IPlotConfig
{
    public int? Width { get; set; }
    public int? Height { get; set; }
    public bool? AutoFit { get; set; }
    public OneOf<int?, string, int[]> Padding { get; set; }
    public int? AppendPadding { get; set; }
    public OneOf<string, string[], object> Color { get; set; }
    public string XField { get; set; }
    public string YField { get; set; }
    public string SeriesField { get; set; }
    public string ColorField { get; set; }
    public object Data { get; set; }
    public object Meta { get; set; }
    public Legend Legend { get; set; }
    public Tooltip Tooltip { get; set; }
    public Interaction[] Interactions { get; set; }
}

public class AreaConfig : PlotConfig
{
    public ValueCatTimeAxis XAxis { get; set; }
    public ValueAxis YAxis { get; set; }
    public bool? Smooth { get; set; }
    public bool? IsStack { get; set; }
    public GraphicStyle AreaStyle { get; set; }
}

public class LineConfig : PlotConfig
{
    public ValueCatTimeAxis XAxis { get; set; }
    public ValueAxis YAxis { get; set; }
    public bool? Smooth { get; set; }
}

public class ColumnConfig : PlotConfig
{
    public CatAxis XAxis { get; set; }
    public ValueAxis YAxis { get; set; }
    public bool? IsStack { get; set; }
}

public class PieConfig : PlotConfig
{
    public string AngleField { get; set; }
    public double? Radius { get; set; }
    public double? InnerRadius { get; set; }
    public PieLabelConfig Label { get; set; }
    public GraphicStyle PieStyle { get; set; }
    public object Statistic { get; set; }
}
