// Part of the stand-in for the unserved package AntDesign.Charts: draws a chart's data as plain
// SVG — slices for "Pie", columns for "Column", horizontal (range) bars for "Bar", lines for "Line"
// and filled lines for "Area" — from the fields that the config names.
using System.Collections;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using OneOf;

namespace AntDesign.Charts;

public static class ChartSvg
{
    private const double Size = 100;

    private static readonly string[] Palette =
        ["#5B8FF9", "#5AD8A6", "#5D7092", "#F6BD16", "#E8684A", "#6DC8EC", "#9270CA", "#FF9D4D", "#269A99", "#FF99C3"];

    public static string Render(string chartType, object config, object data)
    {
        var items = (data as IEnumerable)?.Cast<object>().Where(x => x != null).ToList() ?? [];
        var svg = new StringBuilder($"<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"chart chart-{chartType.ToLowerInvariant()}\" viewBox=\"0 0 {Size} {Size}\" preserveAspectRatio=\"none\" width=\"100%\" height=\"100%\">");
        var colors = Colors(config);
        switch (chartType)
        {
            case "Pie":
                Pie(svg, config, items, colors);
                break;
            case "Column":
                Columns(svg, config, items, colors);
                break;
            case "Bar":
                Bars(svg, config, items, colors);
                break;
            default:
                Lines(svg, config, items, colors, fill: chartType == "Area");
                break;
        }

        return svg.Append("</svg>").ToString();
    }

    private static void Pie(StringBuilder svg, object config, List<object> items, string[] colors)
    {
        var angleField = Read(config, "AngleField") as string ?? "value";
        var colorField = Read(config, "ColorField") as string;
        var slices = items.Select(x => (Name: Text(Read(x, colorField)), Value: Math.Max(0, Number(Read(x, angleField))))).ToList();
        var total = slices.Sum(x => x.Value);
        if (total <= 0)
            return;

        var outer = Size / 2 * (Read(config, "Radius") is double r ? r : 1);
        var inner = Size / 2 * (Read(config, "InnerRadius") is double ir ? ir : 0);
        var start = 0.0;
        for (var i = 0; i < slices.Count; i++)
        {
            var sweep = slices[i].Value / total * 2 * Math.PI;
            // a whole circle is two half arcs, since one arc cannot start and end at one point
            var path = sweep >= 2 * Math.PI - 1e-9
                ? Ring(outer, inner)
                : Slice(start, start + sweep, outer, inner);
            svg.Append($"<path d=\"{path}\" fill=\"{colors[i % colors.Length]}\" fill-rule=\"evenodd\">{Title(slices[i].Name, slices[i].Value)}</path>");
            start += sweep;
        }
    }

    private static void Columns(StringBuilder svg, object config, List<object> items, string[] colors)
    {
        var (categories, series, values) = Table(config, items);
        var stacked = Read(config, "IsStack") as bool? == true;
        var max = stacked
            ? categories.Select(c => series.Sum(s => values.GetValueOrDefault((c, s)))).DefaultIfEmpty(0).Max()
            : values.Values.DefaultIfEmpty(0).Max();
        if (max <= 0 || categories.Count == 0)
            return;

        var slot = Size / categories.Count;
        for (var c = 0; c < categories.Count; c++)
        {
            var baseline = Size;
            for (var s = 0; s < series.Count; s++)
            {
                var value = values.GetValueOrDefault((categories[c], series[s]));
                var height = value / max * Size;
                var width = stacked ? slot * 0.8 : slot * 0.8 / series.Count;
                var x = c * slot + slot * 0.1 + (stacked ? 0 : s * width);
                var y = stacked ? baseline - height : Size - height;
                baseline = stacked ? y : baseline;
                svg.Append($"<rect x=\"{F(x)}\" y=\"{F(y)}\" width=\"{F(width)}\" height=\"{F(height)}\" fill=\"{colors[s % colors.Length]}\">{Title(Label(categories[c], series[s]), value)}</rect>");
            }
        }
    }

    private static void Bars(StringBuilder svg, object config, List<object> items, string[] colors)
    {
        var xField = Read(config, "XField") as string;
        var yField = Read(config, "YField") as string;
        var seriesField = Read(config, "SeriesField") as string ?? Read(config, "ColorField") as string;
        var bars = items.Select(x =>
        {
            var range = Read(x, xField) is IEnumerable e and not string
                ? e.Cast<object>().Select(Number).ToArray()
                : [0, Number(Read(x, xField))];
            return (Category: Text(Read(x, yField)), Series: Text(Read(x, seriesField)), From: range.FirstOrDefault(), To: range.LastOrDefault());
        }).ToList();
        if (bars.Count == 0)
            return;

        var categories = bars.Select(b => b.Category).Distinct().ToList();
        var series = bars.Select(b => b.Series).Distinct().ToList();
        var min = bars.Min(b => Math.Min(b.From, b.To));
        var span = Math.Max(bars.Max(b => Math.Max(b.From, b.To)) - min, 1e-9);
        var slot = Size / categories.Count;
        foreach (var bar in bars)
        {
            var x = (Math.Min(bar.From, bar.To) - min) / span * Size;
            var width = Math.Abs(bar.To - bar.From) / span * Size;
            var y = categories.IndexOf(bar.Category) * slot + slot * 0.1;
            svg.Append($"<rect x=\"{F(x)}\" y=\"{F(y)}\" width=\"{F(width)}\" height=\"{F(slot * 0.8)}\" fill=\"{colors[series.IndexOf(bar.Series) % colors.Length]}\"><title>{Encode(Label(bar.Category, bar.Series))}: {F(bar.From)} – {F(bar.To)}</title></rect>");
        }
    }

    private static void Lines(StringBuilder svg, object config, List<object> items, string[] colors, bool fill)
    {
        var (categories, series, values) = Table(config, items);
        if (categories.Count == 0)
            return;

        var max = Read(Read(config, "YAxis"), "Max") as double? ?? values.Values.DefaultIfEmpty(0).Max();
        var min = Read(Read(config, "YAxis"), "Min") as double? ?? Math.Min(0, values.Values.DefaultIfEmpty(0).Min());
        var span = max - min <= 0 ? 1 : max - min;
        var step = categories.Count > 1 ? Size / (categories.Count - 1) : 0;
        for (var s = 0; s < series.Count; s++)
        {
            var points = categories
                .Select((c, i) => (i, Has: values.TryGetValue((c, series[s]), out var v), v))
                .Where(p => p.Has)
                .Select(p => $"{F(p.i * step)},{F(Size - (p.v - min) / span * Size)}")
                .ToList();
            if (points.Count == 0)
                continue;

            var color = colors[s % colors.Length];
            if (fill)
            {
                var first = points[0].Split(',')[0];
                var last = points[^1].Split(',')[0];
                svg.Append($"<polygon points=\"{first},{F(Size)} {string.Join(" ", points)} {last},{F(Size)}\" fill=\"{color}\" fill-opacity=\"0.25\" stroke=\"none\" />");
            }

            svg.Append($"<polyline points=\"{string.Join(" ", points)}\" fill=\"none\" stroke=\"{color}\" stroke-width=\"1\" vector-effect=\"non-scaling-stroke\"><title>{Encode(series[s])}</title></polyline>");
        }
    }

    /// <summary>
    /// Values by (x, series), with the x values and series in the order they first appear.
    /// </summary>
    private static (List<string> Categories, List<string> Series, Dictionary<(string, string), double> Values) Table(object config, List<object> items)
    {
        var xField = Read(config, "XField") as string;
        var yField = Read(config, "YField") as string;
        var seriesField = Read(config, "SeriesField") as string;
        var values = new Dictionary<(string, string), double>();
        var categories = new List<string>();
        var series = new List<string>();
        foreach (var item in items)
        {
            var x = Text(Read(item, xField));
            var s = Text(Read(item, seriesField));
            if (!categories.Contains(x)) categories.Add(x);
            if (!series.Contains(s)) series.Add(s);
            values[(x, s)] = values.GetValueOrDefault((x, s)) + Number(Read(item, yField));
        }

        return (categories, series, values);
    }

    private static string[] Colors(object config)
    {
        var color = Read(config, "Color");
        var value = color is IOneOf oneOf ? oneOf.Value : color;
        return value switch
        {
            string s when s.Length > 0 => [s],
            IEnumerable<string> list when list.Any() => list.ToArray(),
            _ => Palette,
        };
    }

    /// <summary>
    /// A property or field of an object by name (any case), or a dictionary entry.
    /// </summary>
    public static object Read(object source, string name)
    {
        if (source == null || string.IsNullOrEmpty(name))
            return null;
        if (source is IDictionary<string, object> dictionary)
            return dictionary.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
        var type = source.GetType();
        if (type.GetProperty(name, flags) is { } property)
            return property.GetValue(source);
        return type.GetField(name, flags)?.GetValue(source);
    }

    private static double Number(object value) => value switch
    {
        null => 0,
        IConvertible c => c.ToDouble(CultureInfo.InvariantCulture),
        _ => double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0,
    };

    private static string Text(object value) => value switch
    {
        null => "",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? "",
    };

    private static string Label(string category, string series) => series.Length > 0 ? $"{category} {series}" : category;

    private static string Title(string label, double value) => $"<title>{Encode(label)}: {F(value)}</title>";

    private static string Encode(string text) => WebUtility.HtmlEncode(text);

    private static string F(double value) => Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);

    private static string Point(double angle, double radius) =>
        $"{F(Size / 2 + radius * Math.Sin(angle))},{F(Size / 2 - radius * Math.Cos(angle))}";

    private static string Slice(double from, double to, double outer, double inner)
    {
        var large = to - from > Math.PI ? 1 : 0;
        var path = $"M{Point(from, outer)} A{F(outer)},{F(outer)} 0 {large} 1 {Point(to, outer)}";
        return inner > 0
            ? path + $" L{Point(to, inner)} A{F(inner)},{F(inner)} 0 {large} 0 {Point(from, inner)} Z"
            : path + $" L{F(Size / 2)},{F(Size / 2)} Z";
    }

    private static string Ring(double outer, double inner)
    {
        var path = $"M{Point(0, outer)} A{F(outer)},{F(outer)} 0 1 1 {Point(Math.PI, outer)} A{F(outer)},{F(outer)} 0 1 1 {Point(0, outer)} Z";
        return inner > 0
            ? path + $" M{Point(0, inner)} A{F(inner)},{F(inner)} 0 1 0 {Point(Math.PI, inner)} A{F(inner)},{F(inner)} 0 1 0 {Point(0, inner)} Z"
            : path;
    }
}
