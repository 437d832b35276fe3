namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The guest and external user kinds (and their tenants) that a conditional access policy names.
/// </summary>
public class AadConditionalAccessPolicyGuestsOrExternalUsers
{
    public List<AadConditionalAccessGuestOrExternalUserTypes> GuestOrExternalUserTypes { get; set; }
    public AadConditionalAccessPolicyExternalTenants ExternalTenants { get; set; }
}
