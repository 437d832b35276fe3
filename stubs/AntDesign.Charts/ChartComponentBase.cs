// Stands in for AntDesign.Charts.ChartComponentBase of the unserved package AntDesign.Charts: the
// base of every chart. It draws Config and Data as plain SVG (ChartSvg) and puts it into Ref
// through the AntDesignCharts script, instead of running G2Plot.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace AntDesign.Charts;

public class ChartComponentBase<TConfig> : ComponentBase where TConfig : class, new()
{
    protected ChartComponentBase(string chartType, bool isNoDataRender = false)
    {
        ChartType = chartType;
        IsNoDataRender = isNoDataRender;
    }

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Parameter]
    public TConfig Config { get; set; } = new();

    [Parameter]
    public object Data { get; set; }

    [Parameter]
    public object OtherConfig { get; set; }

    public string ChartType { get; }

    public bool IsNoDataRender { get; }

    public ElementReference Ref { get; set; }

    /// <summary>The markup last drawn.</summary>
    public string Markup { get; private set; } = "";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, value => Ref = value);
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await Draw();
        }
    }

    public async Task ChangeData(object data, bool all = false)
    {
        Data = data;
        await Draw();
    }

    /// <summary>
    /// Takes a new config and/or data (either may stay as it is) and draws again.
    /// </summary>
    public async Task UpdateChart(TConfig config = null, object otherConfig = null, string csConfigPath = null, string jsonConfigPath = null, bool all = false, object data = null)
    {
        if (config != null)
            Config = config;
        if (otherConfig != null)
            OtherConfig = otherConfig;
        if (data != null)
            Data = data;
        await Draw();
    }

    /// <summary>Draws the current config and data again.</summary>
    public Task Render() => Draw();

    private async Task Draw()
    {
        var data = Data ?? ChartSvg.Read(Config, "Data");
        if (data == null && !IsNoDataRender)
            return;

        Markup = ChartSvg.Render(ChartType, Config, data);
        await JS.InvokeVoidAsync("AntDesignCharts.render", Ref, Markup);
    }
}
