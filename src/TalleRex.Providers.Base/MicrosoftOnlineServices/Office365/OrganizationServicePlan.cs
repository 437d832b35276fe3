namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A service plan assigned to the organization, by id.
/// </summary>
public class OrganizationServicePlan
{
    public string ServicePlanId { get; set; }
}
