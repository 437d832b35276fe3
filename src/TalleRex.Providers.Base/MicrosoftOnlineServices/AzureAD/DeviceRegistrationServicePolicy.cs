namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A tenant's Entra device registration policy: who may join (Azure AD join) and register
/// (workplace join) devices, whether MFA is required for it and how many devices a user may have.
/// Users and Groups are the names of those allowed to join when the join scope is Selected.
/// </summary>
public class DeviceRegistrationServicePolicy
{
    public DeviceRegistrationServicePolicyScopeEnum AllowedToAzureAdJoin { get; set; }
    public DeviceRegistrationServicePolicyScopeEnum AllowedToWorkplaceJoin { get; set; }
    public bool RequireMultiFactorAuth { get; set; }
    public int MaximumDevicesPerUser { get; set; }
    public List<string> Users { get; set; } = new List<string>();
    public List<string> Groups { get; set; } = new List<string>();
}
