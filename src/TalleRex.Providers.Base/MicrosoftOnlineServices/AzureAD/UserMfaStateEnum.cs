namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user's per-user MFA state; member names are Graph's perUserMfaState values (parsed ignoring
/// case and sent back as written).
/// </summary>
public enum UserMfaStateEnum
{
    disabled,
    enabled,
    enforced
}
