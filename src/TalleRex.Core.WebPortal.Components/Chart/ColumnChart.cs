using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// More derails in https://charts.ant.design/en/component/column
/// </summary>
public class ColumnChart :
    BaseChart<ColumnConfig>
{
    public ColumnChart() : base("Column") { }
}
