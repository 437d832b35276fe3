namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A service plan assigned to the tenant, with Graph's capability status ("Enabled",
/// "Suspended", "Deleted", ...).
/// </summary>
public class AssignedServicePlan
{
    public string ServicePlanId { get; set; }
    public string CapabilityStatus { get; set; }
}
