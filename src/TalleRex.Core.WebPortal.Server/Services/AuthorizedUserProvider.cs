/*
 * Resolves the signed-in user and the effective user for the current HTTP request, each through
 * three tiers: an instance field, a JSON copy in the session, and then a call through the proxy
 * provider. A tier's copy is reused only while it still matches the request's claims. A changed
 * sign-in or peer role therefore falls through to a fresh lookup, which also rewrites the session
 * copy. GetAccountType builds on both lookups and prefers an account type carried in the claims.
 */
using System.Globalization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services;

public class AuthorizedUserProvider(
    IHttpContextAccessor httpContextAccessor,
    IProxyProvider proxyProvider
) : IScopedService
{
    /// <summary>
    /// Last resolved users; they live as long as this instance and are rechecked against the claims
    /// on every call.
    /// </summary>
    private UserInfo _user;
    private UserInfo _effectiveUser;

    private ISession Session => httpContextAccessor.HttpContext?.Session;

    public async Task<UserInfo> GetUser()
    {
        var result = await GetUserOrNull();
        if (result is not null)
        {
            return result;
        }

        throw new UnauthorizedAccessException();
    }

    public async Task<UserInfo> GetUserOrNull()
    {
        var username = httpContextAccessor.HttpContext?.User.Identity?.Name;
        // A missing peerroleid claim becomes an empty string, which is compared with the cached
        // PeerRoleId's text below.
        var peerid =
            httpContextAccessor.HttpContext?.User.Claims
                .FirstOrDefault(x => x.Type == "peerroleid")?.Value ?? "";
        if (string.IsNullOrEmpty(username))
        {
            return null;
        }

        var cachedUser = _user;
        // The username comparison is ordinal and case-sensitive; the session copy is read only
        // when the field copy is missing or stale.
        if (cachedUser is null || !cachedUser.Username.Equals(username) || peerid != cachedUser.PeerRoleId.ToString())
        {
            var json = Session?.GetString("AuthorizedUserProvider_User");
            if (json is not null)
            {
                cachedUser = JsonConvert.DeserializeObject<UserInfo>(json);
            }
        }

        // Checked again because the session copy may be absent or may belong to an earlier sign-in
        // or peer role.
        if (cachedUser is null || !cachedUser.Username.Equals(username) || peerid != cachedUser.PeerRoleId.ToString())
        {
            cachedUser = await proxyProvider.Users.GetCurrentLoggedPeerAsync();
            Session?.SetString("AuthorizedUserProvider_User",
                JsonConvert.SerializeObject(cachedUser));
        }

        return _user = cachedUser;
    }

    public async Task<PeerPermContext> GetAccountType(UserInfo user)
    {
        ArgumentNullException.ThrowIfNull(user);

        var principal = httpContextAccessor.HttpContext?.User;
        var claimUserIdString = principal?.FindFirst("userid")?.Value;
        // The claims describe this user only when their userid equals user.UserId formatted with
        // the invariant culture, e.g. claim "42" against UserId 42.
        var sameUser =
            claimUserIdString == user.UserId.ToString(CultureInfo.InvariantCulture);

        if (sameUser &&
            AccountTypes.TryParse(principal.FindFirst("accounttype")?.Value, out var fromClaims))
        {
            return fromClaims;
        }

        if (!user.IsPeer)
        {
            return AccountTypes.Of(user.Role);
        }

        // For the signed-in user the owner comes from the cached effective user; for any other
        // user it is fetched by OwnerId, and a missing owner yields Customer.
        var owner = sameUser
            ? await GetEffectiveUserOrNull()
            : await proxyProvider.Users.GetUserByIdAsync(user.OwnerId);

        return owner is null
            ? PeerPermContext.Customer
            : AccountTypes.OfPeer(user.Role, owner.Role);
    }

    public async Task<UserInfo> GetEffectiveUser()
    {
        var result = await GetEffectiveUserOrNull();
        if (result is not null)
        {
            return result;
        }

        throw new UnauthorizedAccessException();
    }

    public async Task<UserInfo> GetEffectiveUserOrNull()
    {
        var user = await GetUserOrNull();
        if (user is null)
        {
            return null;
        }

        // When the effective id equals the user's own id, the user itself is returned and the
        // effective-user field and session slot are left untouched.
        var effectiveUserId = UserInfoHelper.EffectiveUserId(user);
        if (effectiveUserId == user.UserId)
        {
            return user;
        }

        var effectiveUser = _effectiveUser;
        // Validity is judged by UserId alone here, unlike the user cache, which checks name and
        // peer role.
        if (effectiveUser?.UserId != effectiveUserId)
        {
            var json = Session?.GetString("AuthorizedUserProvider_EffectiveUser");
            if (json is not null)
            {
                effectiveUser = JsonConvert.DeserializeObject<UserInfo>(json);
            }
        }


        if (effectiveUser?.UserId != effectiveUserId)
        {
            effectiveUser = await proxyProvider.Users.GetCurrentLoggedEffectiveUserAsync();
            Session?.SetString("AuthorizedUserProvider_EffectiveUser",
                JsonConvert.SerializeObject(effectiveUser));
        }

        return _effectiveUser = effectiveUser;
    }
}
