using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A license (SKU) the tenant has subscribed to, with its unit counts (Graph's subscribedSku).
/// </summary>
public class MsolAccountLicense
{
    public string Id { get; set; }
    public Guid SkuId { get; set; }
    public string SkuPartNumber { get; set; }
    public int ConsumedUnits { get; set; }
    public int ActiveUnits { get; set; }
    public int SuspendedUnits { get; set; }
    public int WarningUnits { get; set; }
    public int LockedOutUnits { get; set; }
    public string TargetClass { get; set; }
    public Guid AccountObjectId { get; set; }
    public string AccountName { get; set; }
    public List<string> SubscriptionIds { get; set; }
    public string AppliesTo { get; set; }
    public string CapabilityStatus { get; set; }
    public List<O365LicenseServicePlan> ServicePlans { get; set; }
}
