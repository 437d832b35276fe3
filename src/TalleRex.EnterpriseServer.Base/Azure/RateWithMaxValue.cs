namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// A price tier of a meter: the price and margin from a minimum consumed value on.
/// </summary>
public class RateWithMaxValue
{
    public double MinimumValue { get; set; }
    public double Price { get; set; }
    public double MarginPercent { get; set; }
}
