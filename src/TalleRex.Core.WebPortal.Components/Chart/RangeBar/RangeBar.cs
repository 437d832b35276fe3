using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Components.Chart.RangeBar;

/// <summary>
/// More derails in https://charts.ant.design/en/component/range-bar
/// </summary>
public class RangeBar :
    BaseChart<RangeBarConfig>
{
    /// <summary>
    /// Built on the "Bar" chart type, configured as a range through IsRange.
    /// </summary>
    public RangeBar() : base("Bar") { }
}
