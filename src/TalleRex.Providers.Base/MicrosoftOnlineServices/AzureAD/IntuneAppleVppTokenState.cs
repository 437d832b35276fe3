namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// State of an Apple Volume Purchase Program token (Graph vppTokenState).
/// </summary>
public enum IntuneAppleVppTokenState
{
    Unknown,
    Valid,
    Expired,
    Invalid,
    AssignedToExternalMDM
}
