namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// One day of an Azure plan meter's rated usage for a customer, as read from the partner billing
/// (V2) usage export.
/// </summary>
public class UtilizationRecordAzurePlan
{
    public string PartnerId { get; set; }
    public string CustomerId { get; set; }
    public string CustomerName { get; set; }
    public DateTime UsageStartTimeUtc { get; set; }
    public DateTime UsageEndTimeUtc { get; set; }
    public int OriginTimeOffset { get; set; }
    public string ResourceId { get; set; }
    public string ResourceName { get; set; }
    public string ResourceCategory { get; set; }
    public string ResourceSubcategory { get; set; }
    public double Quantity { get; set; }
    public string Unit { get; set; }
    public Dictionary<string, string> InfoFields { get; set; } = new();
    public string ResourceUri { get; set; }
    public string Location { get; set; }
    public string PartNumber { get; set; }
    public string OrderNumber { get; set; }
    public Dictionary<string, string> Tags { get; set; } = new();
    public string AttributesObjectType { get; set; }
    public double BillingTotal { get; set; }
    public string SubscriptionId { get; set; }
    public decimal EffectiveUnitPrice { get; set; }
    public string Currency { get; set; }
    public decimal RateOfPartnerEarnedCredit { get; set; }
}
