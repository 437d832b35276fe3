using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// The permission levels a user or group holds on a site list, with the user's OneDrive shortcut
/// override (ShortcutOverrideEnabled off means the site-level setting applies) and its sync state.
/// Members of a group are loaded on demand.
/// </summary>
public class LibraryUserPermissionUi
{
    public ExchangeAccountRow? User { get; set; }
    public string UserPrincipalName { get; set; }
    public string SharePointLoginName { get; set; }
    public MemberTypeUi MemberType { get; set; }
    public RoleDefinitionUi[]? PermissionLevels { get; set; }
    public string PermissionLevelsStr { get; set; }
    public bool ShortcutOverrideEnabled { get; set; }
    public string? OverridenShortcutName { get; set; }
    public OneDriveShortcutSyncStatusUi? ShortcutSyncStatus { get; set; }
    public string? ShortcutSyncMessage { get; set; }
    public LibraryUserPermissionUi[]? Members { get; set; }
}
