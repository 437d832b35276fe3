using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// More derails in https://charts.ant.design/en/component/area
/// </summary>
public class AreaChart :
    BaseChart<AreaConfig>
{
    public AreaChart() : base("Area") { }
}
