namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// The billable part of a consumed meter at its price tier: cost, margin and the price with margin.
/// </summary>
public class BillableItem : RateWithMaxValue
{
    public double BillableValue { get; set; }
    public double ExternalCost { get; set; }
    public double Margin { get; set; }
    public double ExternalPrice { get; set; }
    public double PriceWithMargin { get; set; }
}
