namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// How the external tenants of a conditional access condition are given, named as Graph writes it.
/// </summary>
public enum AadConditionalAccessExternalTenantsMembershipKind
{
    all,
    enumerated
}
