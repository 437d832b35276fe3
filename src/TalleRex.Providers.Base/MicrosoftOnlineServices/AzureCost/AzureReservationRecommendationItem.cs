namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// A reservation purchase that Azure recommends from the usage of a look-back period, with what it saves.
/// </summary>
public class AzureReservationRecommendationItem
{
    public string Scope { get; set; }
    public string SkuName { get; set; }
    public string Term { get; set; }
    public decimal RecommendedQuantity { get; set; }
    public decimal NetSavings { get; set; }
    public decimal CostWithNoReservedInstances { get; set; }
    public decimal TotalCostWithReservedInstances { get; set; }
    public string LookBackPeriod { get; set; }
    public string Currency { get; set; }
    public string Location { get; set; }
    public DateTime? FirstUsageDate { get; set; }
}
