namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// One row of a cost query: the cost of one group value (and day, when the query is daily).
/// </summary>
public class AzureCostRow
{
    public decimal Cost { get; set; }
    public string Currency { get; set; }
    public string GroupDimension { get; set; }
    public string GroupValue { get; set; }
    public DateTime? UsageDate { get; set; }
}
