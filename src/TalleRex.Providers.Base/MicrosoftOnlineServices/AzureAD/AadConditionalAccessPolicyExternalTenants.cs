namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The external tenants of a conditional access guest or external user condition.
/// </summary>
public class AadConditionalAccessPolicyExternalTenants
{
    public AadConditionalAccessExternalTenantsMembershipKind MembershipKind { get; set; }
}
