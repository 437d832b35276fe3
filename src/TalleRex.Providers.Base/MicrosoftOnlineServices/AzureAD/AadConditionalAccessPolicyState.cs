namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The state of a conditional access policy, named as Graph writes it (sent back with ToString()).
/// </summary>
public enum AadConditionalAccessPolicyState
{
    enabled,
    disabled,
    enabledForReportingButNotEnforced
}
