namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A built-in grant control of a conditional access policy, named as Graph writes it.
/// </summary>
public enum AadConditionalAccessGrantControl
{
    block,
    mfa,
    compliantDevice,
    domainJoinedDevice,
    approvedApplication,
    compliantApplication,
    passwordChange
}
