namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// More derails in https://charts.ant.design/en/component/mix
/// </summary>
public class MixChart :
    BaseChart<object>
{
    public MixChart() : base("Mix") { }
}
