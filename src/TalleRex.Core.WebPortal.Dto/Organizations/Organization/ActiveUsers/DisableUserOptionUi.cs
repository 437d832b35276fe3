namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name. The server
/// maps EnterpriseServer DisableUserOption to it by name (UserActionsService.MapUiOptions), so the names match.
/// </summary>
public enum DisableUserOptionUi
{
    RemoveAllRules,
    ResetPassword,
    RemoveAllMobileDevices,
    RemoveFromAllGroups,
    HideFromGlobalAddressList,
    RevokeAllSessions,
    DisableOneDriveSharing,
    RemoveLicenses,
    SuspendThirdPartyLicenses,
}
