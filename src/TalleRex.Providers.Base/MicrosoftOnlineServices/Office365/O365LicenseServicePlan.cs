namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A service plan of a Microsoft 365 license (SKU), and whether it is in use for its target.
/// </summary>
public class O365LicenseServicePlan
{
    public string OfferId { get; set; }
    public Guid ServicePlanId { get; set; }
    public string ServicePlanName { get; set; }
    public bool IsInUse { get; set; }
    public string DisplayName { get; set; }
    public string TargetType { get; set; }
}
