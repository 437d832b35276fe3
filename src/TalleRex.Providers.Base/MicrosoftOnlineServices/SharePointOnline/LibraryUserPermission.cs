using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// The permission levels a user or group holds on a site list, with the user's OneDrive shortcut
/// override and its sync state; Members lists the members of a group.
/// </summary>
public class LibraryUserPermission
{
    public ExchangeAccount? User { get; set; }
    public string UserPrincipalName { get; set; }
    public string SharePointLoginName { get; set; }
    public MemberType MemberType { get; set; }
    public List<RoleDefinition> PermissionLevels { get; set; }
    public string PermissionLevelsStr { get; set; }
    public bool ShortcutOverrideEnabled { get; set; }
    public string OverridenShortcutName { get; set; }
    public OneDriveShortcutSyncStatus? ShortcutSyncStatus { get; set; }
    public string ShortcutSyncMessage { get; set; }
    public LibraryUserPermission[] Members { get; set; }
}
