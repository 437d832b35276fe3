/*
 * Builds the list of peer-role choices for a dropdown. Build can drop the role whose SystemRole
 * equals CustomerSystemRole, sorts by SystemRole with roles lacking one last, and labels each role
 * through Label. KeepCurrentRole takes that list and puts back a selected role that is missing
 * from it. HidesCustomerAdminRole can supply Build's hide flag, and SystemRoleIdOf maps an account
 * role to a role Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

internal static class PeerRoleDropdownItems
{
    public const int CustomerSystemRole = 3;
    public const string BotServicePeerUsernamePrefix = "__bot-svc-";

    public static bool HidesCustomerAdminRole(PeerAccountProfilePolicyUi? policy, AuthUser? currentUser)
    {
        // A missing policy, or the flag being off, never hides the role.
        if (policy is not { HideBuildInCustomerAdminPeerRole: true })
        {
            return false;
        }

        // A null user also hides it; only an EffectiveUserId of exactly 1 keeps it.
        return currentUser is null || currentUser.EffectiveUserId is not 1;
    }

    public static List<DropdownSelectorItem<int>> Build(
        IEnumerable<PeerRoleTinyUi> roles,
        string nameNotFound,
        bool hideCustomerSystemRole,
        string systemMarker) =>
        roles
            .Where(role => !hideCustomerSystemRole || role.SystemRole is not CustomerSystemRole)
            .OrderBy(role => role.SystemRole ?? int.MaxValue)
            .Select(role => Item(role, nameNotFound, systemMarker))
            .ToList();

    public static string Label(PeerRoleTinyUi role, string nameNotFound, string systemMarker)
    {
        var name = role.Name ?? nameNotFound;

        return !role.IsSystem ? name : $"{name} ({systemMarker})";
    }

    private static DropdownSelectorItem<int> Item(PeerRoleTinyUi role, string nameNotFound, string systemMarker) =>
        new(role.Id, Label(role, nameNotFound, systemMarker));

    public static bool IsBotServicePeerUsername(string? username) =>
        username?.StartsWith(BotServicePeerUsernamePrefix, StringComparison.OrdinalIgnoreCase) == true;

    public static void KeepCurrentRole(
        List<DropdownSelectorItem<int>> items,
        IEnumerable<PeerRoleTinyUi> roles,
        int currentRoleId,
        string nameNotFound,
        string systemMarker)
    {
        // Ids of zero or below, such as SystemRoleIdOf's 0 for no match, are skipped.
        if (currentRoleId <= 0 || items.Any(item => item.Key == currentRoleId))
        {
            return;
        }

        var role = roles.FirstOrDefault(r => r.Id == currentRoleId);
        if (role is null)
        {
            return;
        }

        var systemCount = roles.Count(r => r.IsSystem && items.Any(item => item.Key == r.Id));
        // Inserts after the system roles already listed: with two listed system roles and three
        // others, the role goes to index 2.
        items.Insert(Math.Min(systemCount, items.Count), Item(role, nameNotFound, systemMarker));
    }

    public static int SystemRoleIdOf(IEnumerable<PeerRoleTinyUi> roles, UserRoleUi? accountRole)
    {
        var systemRole = accountRole switch
        {
            UserRoleUi.Administrator => 1,
            UserRoleUi.Reseller => 2,
            _ => CustomerSystemRole
        };

        // Returns 0 when no role has that SystemRole.
        return roles.FirstOrDefault(role => role.SystemRole == systemRole)?.Id ?? 0;
    }
}
