namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A clean-up step that can go with disabling a user.
/// </summary>
public enum DisableUserOption
{
    RemoveAllRules,
    ResetPassword,
    RemoveAllMobileDevices,
    RemoveFromAllGroups,
    HideFromGlobalAddressList,
    RevokeAllSessions,
    DisableOneDriveSharing,
    RemoveLicenses,
    SuspendThirdPartyLicenses
}
