// Stands in for the option types of the unserved package AntDesign.Charts (G2Plot options), with the
// members that the project sets.
namespace AntDesign.Charts;

public class Legend
{
    public bool? Visible { get; set; }
    public string Position { get; set; }
}

public class Tooltip
{
    public bool? Visible { get; set; }
    public bool? Shared { get; set; }
    public bool? ShowCrosshairs { get; set; }
    public bool? Follow { get; set; }
}

public class Interaction
{
    public string Type { get; set; }
}

public class TextStyle
{
    public string Fill { get; set; }
    public int? FontSize { get; set; }
}

public class LineStyle
{
    public string Stroke { get; set; }
    public int? LineWidth { get; set; }
}

public class GraphicStyle
{
    public string Fill { get; set; }
    public string Stroke { get; set; }
    public int? LineWidth { get; set; }
}

public class Label
{
    public bool? Visible { get; set; }
    public string Type { get; set; }
    public TextStyle Style { get; set; }
}

public class PieLabelConfig : Label
{
}

public class RangeBarLabelConfig : Label
{
    public string Position { get; set; }
}

public class BaseAxisLine
{
    public bool? Visible { get; set; }
    public LineStyle Style { get; set; }
}

public class BaseAxisTickLine : BaseAxisLine
{
}

public class BaseAxisGridLine
{
    public LineStyle Style { get; set; }
}

public class BaseAxisGrid
{
    public bool? Visible { get; set; }
    public BaseAxisGridLine Line { get; set; }
}

public class BaseAxisLabel
{
    public bool? Visible { get; set; }
    public TextStyle Style { get; set; }
}

public class Axis
{
    public bool? Visible { get; set; }
    public string Type { get; set; }
    public BaseAxisLabel Label { get; set; }
    public BaseAxisLine Line { get; set; }
    public BaseAxisTickLine TickLine { get; set; }
    public BaseAxisGrid Grid { get; set; }
}

public class CatAxis : Axis
{
}

public class ValueAxis : Axis
{
    public double? Min { get; set; }
    public double? Max { get; set; }
}

public class ValueCatTimeAxis : ValueAxis
{
    public string Mask { get; set; }
    public int? TickCount { get; set; }
    public bool? Nice { get; set; }
}

public class Title
{
    public bool? Visible { get; set; }
    public string Text { get; set; }
}

public class Description : Title
{
}

public class GuideLineConfig
{
    public string Type { get; set; }
}

public class Animation
{
    public bool? Appear { get; set; }
}

public class ConversionTagOptions
{
    public bool? Visible { get; set; }
}

public class ViewConfigDefaultState
{
    public object Active { get; set; }
}

public interface IAnnotation
{
}
