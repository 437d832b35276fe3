/*
 * Converts the signed-in user's claims and role permissions into access flags for portal pages and
 * controls. Claims are read into an AuthUser. A permission's attribute then gives a page and
 * control name, which are looked up in the user's permission map. Account type can rule a
 * permission out first, role id 0 grants every flag, a negative role id grants none, and a peer
 * with a missing or expired license is held to read access.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class AuthHelper
{
    public const string AccessToPolicies = "AccessToPolicies";
    public const string AccessToHostingPlans = "AccessToHostingPlans";
    public const string AccessToPeerRoles = "AccessToPeerRoles";
    public const string AccessToHostingAddOns = "AccessToHostingAddOns";

    /// <summary>
    /// Эффективный уровень прав с учётом/без подменённого контекста
    /// </summary>
    public static bool HasPermission(this AuthUser user, PeerPerm perm, RoleAccessTypeUi accessType = RoleAccessTypeUi.Read)
    {
        // A null user yields false instead of throwing; otherwise the flag test runs on the value
        // from the account-type check and the role lookup.
        return user != null && GetPermission(user, perm).HasFlag(accessType);
    }

    /// <summary>
    /// Получаем уровень доступа для Control в соответствии с правами и типом аккаунта
    /// </summary>
    /// <returns>Уровень доступа</returns>
    public static RoleAccessTypeUi GetPermission(this AuthenticationState authState, Control control)
    {
        // Only the control is null-checked; every call builds a fresh AuthUser from the claims, so
        // the permissions JSON is parsed again each time.
        ArgumentNullException.ThrowIfNull(control, nameof(control));
        AuthUser user = GetUserInfo(authState);
        // A control with no permission gets all four flags without looking at the user.
        return control.Perm switch
        {
            null => RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete,
            _ => GetPermission(user, control.Perm.Value),
        };
    }

    public static RoleAccessTypeUi GetPermission(this AuthUser user, Control control)
    {
        // Same mapping as the AuthenticationState overload, but for a user already built, so no
        // claims are parsed.
        return control.Perm switch
        {
            null => RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete,
            PeerPerm value => GetPermission(user, value)
        };
    }

    /// <summary>
    /// Получаем уровень доступа для PeerPerm в соответствии с правами и типом аккаунта
    /// </summary>
    /// <returns>Уровень доступа</returns>
    public static RoleAccessTypeUi GetPermission(this AuthUser user, PeerPerm perm)
    {
        // Account type is checked before the role, so an unavailable permission returns None even
        // when the role id is 0.
        if (!IsAvailableToAccountType(user, perm))
            return RoleAccessTypeUi.None;

        PeerPermAttribute attr = perm.GetAttr();
        return GetPermission(user, attr.Page, attr.Control);
    }

    internal static bool IsAvailableToAccountType(AuthUser user, PeerPerm perm)
    {
        // Only account types 1, 2 and 4 are cast to a context and tested; any other value, or no
        // account type claim, leaves the permission available.
        if (user.AccountType is 1 or 2 or 4)
            return perm.IsAvailableTo((PeerPermContext)user.AccountType.Value);

        return true;
    }

    /// <summary>
    /// Эффективный контекст доступа к разделам: <see cref="AuthUser.PeerRoleId"/>, если задан и не равен 0;
    /// иначе <see cref="AuthUser.EffectivePeerRoleId"/> (или 0, если он не задан).
    /// </summary>
    private static int EffectivePeerRoleId(AuthUser user) =>
        user.PeerRoleId is not null and not 0 ? user.PeerRoleId.Value : (user.EffectivePeerRoleId ?? 0);

    private static RoleAccessTypeUi GetPermission(this AuthUser user, string pageName, string controlName)
    {
        // Example: PeerRoleId 0 with EffectivePeerRoleId 7 gives 7, while PeerRoleId 5 gives 5
        // whatever the other value is.
        int roleId = EffectivePeerRoleId(user);
        if (roleId < 0)
            return RoleAccessTypeUi.None;

        if (roleId == 0)
            return RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete;

        // Keys take the form "Page.Control"; when the control name is empty, both "Page." and
        // "Page" match. A null map gives null, and so None below.
        var allowed = user.Permissions?.Where(x => x.Key == $"{pageName}.{controlName}" || (string.IsNullOrEmpty(controlName) && x.Key == $"{pageName}")).ToArray();

        // Max compares the enum numerically and keeps one entry, so two matching entries are not
        // combined bitwise.
        RoleAccessTypeUi effectiveAccessType = allowed is { Length: > 0 } ? allowed.Max(m => m.Value) : RoleAccessTypeUi.None;

        if (user.IsPeer)
        {
            // A null License skips the cap, because both null-conditional comparisons are then
            // false; otherwise any value numerically at or above Read becomes Read alone.
            if (user.License?.IsExists == false || user.License?.IsExpired == true)
            {
                if (effectiveAccessType >= RoleAccessTypeUi.Read)
                    effectiveAccessType = RoleAccessTypeUi.Read;
            }
        }

        return effectiveAccessType;
    }

    private static AuthUser GetUserInfo(this AuthenticationState state)
    {
        // For an authenticated identity, the ispeer, peerroleid and permissions claims must exist
        // and parse, or First and Parse throw. The effective role and account type claims are
        // optional and become null when missing or not integers.
        AuthUser user = new()
        {
            IsPeer = (bool)(state.User.Identity?.IsAuthenticated == true && bool.Parse(state.User.Claims.First(x => x.Type == "ispeer").Value)),
            PeerRoleId = state.User.Identity?.IsAuthenticated == true ? int.Parse(state.User.Claims.First(x => x.Type == "peerroleid").Value, CultureInfo.InvariantCulture) : null,
            EffectivePeerRoleId = int.TryParse(state.User.Claims.FirstOrDefault(x => x.Type == "effectivepeerroleid")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int e) ? e : null,
            AccountType = int.TryParse(state.User.Claims.FirstOrDefault(x => x.Type == "accounttype")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int a) ? a : null,
            Permissions = state.User.Identity?.IsAuthenticated == true ? JsonConvert.DeserializeObject<Dictionary<string, RoleAccessTypeUi>>(state.User.Claims.First(x => x.Type == "permissions").Value) : null
        };
        return user;
    }
}
