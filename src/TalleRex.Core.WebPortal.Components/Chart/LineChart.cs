using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Components.Chart
{
    /// <summary>
    /// More derails in https://charts.ant.design/en/component/line
    /// </summary>
    public class LineChart : BaseChart<LineConfig>
    {
        public LineChart() : base("Line") { }
    }
}
