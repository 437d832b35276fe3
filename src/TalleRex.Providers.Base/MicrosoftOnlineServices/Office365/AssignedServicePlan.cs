namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A service plan assigned to the tenant with its capability status (Enabled, Warning, Suspended, Deleted, LockedOut).
/// </summary>
public class AssignedServicePlan
{
    public string ServicePlanId { get; set; }
    public string CapabilityStatus { get; set; }
}
