/*
 * Sends invitation-link requests to "AuthInvitation/" routes through ProxyBase's Post helper, and
 * the class implements IAuthInvitationController directly. The link code and recaptcha value
 * always travel together in one anonymous object. Each call has an overload that adds a
 * cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public class AuthInvitationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAuthInvitationController>(httpClientFactory, navigationManager), IAuthInvitationController
{
    /// <summary>
    /// The link code and recaptcha value are wrapped in one anonymous object because Post takes a
    /// single payload.
    /// </summary>
    public async Task<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha)
    {
        return await Post<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>>("AuthInvitation/GetInviteUserPasswordPolicyByLinkCode", new { linkCode, recaptcha });
    }

    public async Task<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>>("AuthInvitation/GetInviteUserPasswordPolicyByLinkCode", new { linkCode, recaptcha}, cancellationToken, timeout);
    }

    /// <summary>
    /// The new password is sent in the same anonymous object as the link code and recaptcha value,
    /// and both overloads build that object the same way.
    /// </summary>
    public async Task<AuthRecaptchaResultUi> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha)
    {
        return await Post<AuthRecaptchaResultUi>("AuthInvitation/ChangePasswordByLinkCode", new {linkCode, password, recaptcha});
    }

    public async Task<AuthRecaptchaResultUi> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AuthRecaptchaResultUi>("AuthInvitation/ChangePasswordByLinkCode", new {linkCode, password, recaptcha}, cancellationToken, timeout);
    }
}
