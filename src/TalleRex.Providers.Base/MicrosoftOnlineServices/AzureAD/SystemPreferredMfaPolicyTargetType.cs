namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The targetType of an include/exclude target of the system-preferred MFA policy; the member names are
/// the values Graph takes, so ToString() gives the wire value.
/// </summary>
public enum SystemPreferredMfaPolicyTargetType
{
    user,
    group
}
