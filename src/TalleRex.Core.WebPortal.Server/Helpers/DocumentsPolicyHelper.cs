using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Server;

/// <summary>
/// Reads the documents policy's stored values (WebMapper.AuthorizerPolicies): a missing or unreadable value gives the
/// default that DocumentsPolicyUi starts with (documents off, private teams, hidden from address lists,
/// empty names).
/// </summary>
public static class DocumentsPolicyHelper
{
    public static bool GetValueOrDefaultDocumentsEnabled(string value) =>
        bool.TryParse(value, out var enabled) ? enabled : false;

    public static bool GetValueOrDefaultHideNewTeamFromAddressLists(string value) =>
        bool.TryParse(value, out var hide) ? hide : true;

    public static TeamTypePermissionUi GetValueOrDefaultNewTeamTypePermission(string value) =>
        Enum.TryParse(value, out TeamTypePermissionUi permission) ? permission : TeamTypePermissionUi.Private;

    public static string GetValueOrDefaultNewTeamNamePrefix(string value) => value ?? string.Empty;

    public static string GetValueOrDefaultNewTeamChannelName(string value) => value ?? string.Empty;

    public static string GetValueOrDefaultNewTeamNamePrefixServerAdmin(string value) => value ?? string.Empty;

    public static string GetValueOrDefaultNewTeamChannelNameServerAdmin(string value) => value ?? string.Empty;
}
