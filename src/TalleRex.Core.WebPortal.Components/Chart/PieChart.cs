using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// More derails in https://charts.ant.design/en/component/pie
/// </summary>
public class PieChart :
    BaseChart<PieConfig>
{
    public PieChart() : base("Pie") { }
}
