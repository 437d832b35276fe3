/*
 * Extension methods on AuthUser that decide which kinds of documentation tags a user may attach.
 * Every check requires read access to organizations, and the location and device checks also need
 * further read permissions.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public static class DocTagPermissions
{
    private static bool CanReadOrganizations(this AuthUser user) =>
        user.HasPermission(PeerPerm.SpaceExchangeServerOrganizations, RoleAccessTypeUi.Read);

    public static bool CanTagOrgUsers(this AuthUser user) =>
        CanReadOrganizations(user);

    /// <summary>
    /// Organization read plus read on at least one of devices, contacts or locations; for example,
    /// organizations and contacts read alone is enough.
    /// </summary>
    public static bool CanTagLocations(this AuthUser user) =>
        CanReadOrganizations(user) &&
        (user.HasPermission(PeerPerm.SpaceExchangeServerDevices, RoleAccessTypeUi.Read) ||
         user.HasPermission(PeerPerm.SpaceExchangeServerContacts, RoleAccessTypeUi.Read) ||
         user.HasPermission(PeerPerm.SpaceExchangeServerLocations, RoleAccessTypeUi.Read));

    public static bool CanTagDevices(this AuthUser user) =>
        CanReadOrganizations(user) && user.HasPermission(PeerPerm.SpaceExchangeServerDevices, RoleAccessTypeUi.Read);
}
