using AntDesign.Charts;
using OneOf;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Components.Chart.RangeBar;

/// <summary>
/// More derails in https://charts.ant.design/en/component/range-bar#g2plot-configuration-item
/// </summary>
public class RangeBarConfig : IViewConfig, IPlotConfig
{
    [JsonIgnore]
    [System.Obsolete("No longer supported, use autoFit instead")]
    public bool? ForceFit { get; set; }

    [JsonIgnore]
    [System.Obsolete("No longer supported. Responsive is now built-in by default")]
    public bool? Responsive { get; set; }

    [JsonIgnore]
    [System.Obsolete("No longer supported")]
    public Title Title { get; set; }

    [JsonIgnore]
    [System.Obsolete("No longer supported")]
    public Description Description { get; set; }

    [JsonIgnore]
    [System.Obsolete("No Longer Supported, use annotation instead")]
    public GuideLineConfig[] GuideLine { get; set; }

    /// <summary>
    /// padding,because it will accept a array, we need to hide it and expose a property for object mapping
    /// </summary>
    [JsonPropertyName("padding")]
    public object PaddingMapping
    {
        // Padding, Color, Animation, Theme and ResponsiveTheme must be assigned before
        // serialization, because reading Value on them is what gets written.
        get => Padding.Value;
    }

    /// <summary>
    /// color,because it will accept a array, we need to hide it and expose a property for object mapping
    /// </summary>
    [JsonPropertyName("color")]
    public object ColorMapping
    {
        get => Color.Value;
    }

    /// <summary>
    /// animation,it may accept a object, we need to hide it and expose a property for object mapping
    /// </summary>
    [JsonPropertyName("animation")]
    public object AnimationMapping
    {
        get => Animation.Value;
    }

    /// <summary>
    /// theme,it may accept a object, we need to hide it and expose a property for object mapping
    /// </summary>
    [JsonPropertyName("theme")]
    public object ThemeMapping
    {
        get => Theme.Value;
    }

    /// <summary>
    /// responsiveTheme,it may accept a object, we need to hide it and expose a property for object mapping
    /// </summary>
    [JsonPropertyName("responsiveTheme")]
    public object ResponsiveThemeMapping
    {
        get => ResponsiveTheme.Value;
    }

    #region Interface Properties
        
    [JsonPropertyName("width")]
    public int? Width { get; set; }

    [JsonPropertyName("height")]
    public int? Height { get; set; }

    [JsonPropertyName("pixelRatio")]
    public int? PixelRatio { get; set; }/*with to v1.4.* */

    /// <summary>
    /// G2 update strategy
    /// if an g2plot was auto adaptively(like resize g2plot chart size), whether to use local render or chidren tree re-render.
    /// </summary>
    [JsonPropertyName("localRefresh")]
    public bool? LocalRefresh { get; set; }

    [JsonPropertyName("label")]
    public RangeBarLabelConfig Label { get; set; }

    /// <summary>
    /// Serialized only through PaddingMapping as whichever variant is set.
    /// </summary>
    [JsonIgnore]
    public OneOf<int?/*default null, inherit from options*/, string, int[]> Padding { get; set; }

    [JsonPropertyName("colorField")]
    public string ColorField { get; set; }

    [JsonIgnore]
    public OneOf<string, string[], object> Color { get; set; }

    [JsonPropertyName("barSize")]
    public int? BarSize { get; set; }

    [JsonPropertyName("barStyle")]
    public GraphicStyle BarStyle { get; set; }
    /*circle style for start point and end point*/

    [JsonIgnore]
    public OneOf<bool?, AntDesign.Charts.Animation, object> Animation { get; set; }

    [JsonPropertyName("xAxis")]
    public ValueCatTimeAxis XAxis { get; set; }

    [JsonPropertyName("yAxis")]
    public CatAxis YAxis { get; set; }

    [JsonPropertyName("conversionTag")]
    public ConversionTagOptions ConversionTag { get; set; }

    [JsonPropertyName("interactions")]
    public Interaction[] Interactions { get; set; }

    [JsonPropertyName("renderer")]
    public string Renderer { get; set; }

    [JsonPropertyName("data")]
    #pragma warning disable CS0108 // Member hides inherited member; missing new keyword
    public object Data { get; set; }
    #pragma warning restore CS0108 // Member hides inherited member; missing new keyword

    [JsonPropertyName("meta")]
    public object Meta { get; set; }

    [JsonPropertyName("tooltip")]
    public AntDesign.Charts.Tooltip Tooltip { get; set; }

    /// <summary>
    ///Set tag visibility
    /// </summary>
    [JsonPropertyName("defaultState")]
    public ViewConfigDefaultState DefaultState { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("columnStyle")]
    public object ColumnStyle { get; set; }

    [JsonPropertyName("legend")]
    public AntDesign.Charts.Legend Legend { get; set; }

    [JsonPropertyName("appendPadding")]
    public int? AppendPadding { get; set; }

    [JsonIgnore]
    public OneOf<string, object> Theme { get; set; }

    [JsonIgnore]
    public OneOf<string, object> ResponsiveTheme { get; set; }

    /// <summary>
    /// Ignored and with no mapping property, so annotations are not serialized.
    /// </summary>
    [JsonIgnore]
    public OneOf<IAnnotation[], object[]> Annotation { get; set; }

    [JsonPropertyName("xField")]
    public string XField { get; set; }

    [JsonPropertyName("yField")]
    public string YField { get; set; }

    /// <summary>
    /// Must be true for the bar values to be read as start and end ranges.
    /// </summary>
    [JsonPropertyName("isRange")]
    public bool IsRange { get; set; }

    [JsonPropertyName("seriesField")]
    public string SeriesField { get; set; }

    [JsonPropertyName("autoFit")]
    public bool? AutoFit { get; set; }

    /// <summary>
    /// Explicit implementations keep the interface members out of the public shape, so only the
    /// typed Label, XAxis and YAxis are serialized.
    /// </summary>
    OneOf<Label, object> IViewConfig.Label { get; set; }
    Axis IViewConfig.XAxis { get; set; }
    Axis IViewConfig.YAxis { get; set; }
    #endregion
}
