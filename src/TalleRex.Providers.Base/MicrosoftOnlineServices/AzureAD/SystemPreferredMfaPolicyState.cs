namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The state of the system-preferred MFA policy (Graph advancedConfigState): Default leaves the
/// choice to Microsoft.
/// </summary>
public enum SystemPreferredMfaPolicyState
{
    Default = 0,
    Enabled = 1,
    Disabled = 2
}
