namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// ChartConfig encapsulates the configuration for a G2 Chart.  
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TChartConfig"></typeparam>
/// <typeparam name="TData"></typeparam>
public class ChartConfig<TKey, TChartConfig, TData>
{
    public TKey Key
    {
        get; set;
    }

    public TChartConfig Config
    {
        get; set;
    }

    public TData Data
    {
        get; set;
    }
}
