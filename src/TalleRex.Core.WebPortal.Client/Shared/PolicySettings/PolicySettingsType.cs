namespace TalleRex.Core.WebPortal.Client.Shared.PolicySettings;

/// <summary>
/// The name policy that TextInputWithPolicySettings applies (its prefix and suffix come from the
/// package's web or database policy).
/// </summary>
public enum PolicySettingsType
{
    VirtDirNamePolicy,
    MsSQLNamePolicy,
    MySQLNamePolicy,
    MsSQLUserNamePolicy,
    MySQLUserNamePolicy
}
