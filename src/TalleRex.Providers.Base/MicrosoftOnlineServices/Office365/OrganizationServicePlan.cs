namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A service plan assigned to the tenant's organization.
/// </summary>
public class OrganizationServicePlan
{
    public string ServicePlanId { get; set; }
}
