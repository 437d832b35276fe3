namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// Costs of a subscription over a period, optionally grouped by a dimension or a tag; Truncated
/// tells that not every page was read, so TotalCost understates the period.
/// </summary>
public class AzureCostQueryResult
{
    public AzureCostRow[] Rows { get; set; }
    public decimal TotalCost { get; set; }
    public string Currency { get; set; }
    public DateTime PeriodFrom { get; set; }
    public DateTime PeriodTo { get; set; }
    public string GroupDimension { get; set; }
    public bool Truncated { get; set; }
    public bool IsRetailRate { get; set; }
}
