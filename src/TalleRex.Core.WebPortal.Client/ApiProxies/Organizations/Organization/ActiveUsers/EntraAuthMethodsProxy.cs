/*
 * Client-side implementation of IEntraAuthMethodsController that turns each call into a Post to a
 * route under Organizations/Organization/ActiveUsers/EntraAuthMethods. Every body is an anonymous
 * object carrying orgItemId and accountId. Most bodies also carry what defines or names one
 * method: an email address, a phone number and type, pass settings, or a method id string. The
 * read and the three create calls return typed UI models, while deletions, the SMS toggles and
 * session revocation return no result. Each operation appears twice, the second overload adding a
 * nullable cancellation token and timeout that are passed on unchanged.
 */
using System.Net.Http.Json;
using System.Text.Json;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

public class EntraAuthMethodsProxy : ProxyBase<IEntraAuthMethodsController>, IEntraAuthMethodsController
{
    /// <summary>
    /// Keeps no fields; the factory and navigation manager serve only the base class.
    /// </summary>
    public EntraAuthMethodsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Fetches the methods of one account as an AuthMethodUi array; this proxy does no filtering or
    /// sorting of what comes back.
    /// </summary>
    public async Task<AuthMethodUi[]> GetUserAuthMethods(int orgItemId, int accountId)
    {
        return await Post<AuthMethodUi[]>("Organizations/Organization/ActiveUsers/EntraAuthMethods/GetUserAuthMethods", new { orgItemId = orgItemId, accountId = accountId });
    }

    /// <summary>
    /// Same route and body as the overload above, with the token and timeout added last; either can
    /// be null.
    /// </summary>
    public async Task<AuthMethodUi[]> GetUserAuthMethods(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AuthMethodUi[]>("Organizations/Organization/ActiveUsers/EntraAuthMethods/GetUserAuthMethods", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The email address goes through as a plain string with no format check here, and the created
    /// method comes back as EmailAuthMethodUi.
    /// </summary>
    public async Task<EmailAuthMethodUi> CreateEmailAuthMethod(int orgItemId, int accountId, string emailAddress)
    {
        return await Post<EmailAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreateEmailAuthMethod", new { orgItemId = orgItemId, accountId = accountId, emailAddress = emailAddress });
    }

    public async Task<EmailAuthMethodUi> CreateEmailAuthMethod(int orgItemId, int accountId, string emailAddress, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EmailAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreateEmailAuthMethod", new { orgItemId = orgItemId, accountId = accountId, emailAddress = emailAddress }, cancellationToken, timeout);
    }

    /// <summary>
    /// The method is named by the emailMethodId string, sent under that exact property name; each
    /// delete call uses its own property name, so the bodies are not interchangeable.
    /// </summary>
    public async Task DeleteEmailAuthMethod(int orgItemId, int accountId, string emailMethodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteEmailAuthMethod", new { orgItemId = orgItemId, accountId = accountId, emailMethodId = emailMethodId });
    }

    public async Task DeleteEmailAuthMethod(int orgItemId, int accountId, string emailMethodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteEmailAuthMethod", new { orgItemId = orgItemId, accountId = accountId, emailMethodId = emailMethodId }, cancellationToken, timeout);
    }

    /// <summary>
    /// phoneType is an AuthPhoneTypeUi value sent alongside the raw phoneNumber string; the proxy
    /// does not alter or check the number.
    /// </summary>
    public async Task<PhoneAuthMethodUi> CreatePhoneAuthMethod(int orgItemId, int accountId, string phoneNumber, AuthPhoneTypeUi phoneType)
    {
        return await Post<PhoneAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreatePhoneAuthMethod", new { orgItemId = orgItemId, accountId = accountId, phoneNumber = phoneNumber, phoneType = phoneType });
    }

    public async Task<PhoneAuthMethodUi> CreatePhoneAuthMethod(int orgItemId, int accountId, string phoneNumber, AuthPhoneTypeUi phoneType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PhoneAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreatePhoneAuthMethod", new { orgItemId = orgItemId, accountId = accountId, phoneNumber = phoneNumber, phoneType = phoneType }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends phoneMethodId, the same property name that the two SMS sign-in calls below use, so one
    /// id value fits all three bodies.
    /// </summary>
    public async Task DeletePhoneAuthMethod(int orgItemId, int accountId, string phoneMethodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeletePhoneAuthMethod", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId });
    }

    /// <summary>
    /// Token and timeout are the only additions; the phoneMethodId body matches the overload above.
    /// </summary>
    public async Task DeletePhoneAuthMethod(int orgItemId, int accountId, string phoneMethodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeletePhoneAuthMethod", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Enabling and disabling SMS sign-in differ only in route; both send the same three
    /// properties.
    /// </summary>
    public async Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, int accountId, string phoneMethodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/PhoneAuthMethodEnableSmsSignIn", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId });
    }

    public async Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, int accountId, string phoneMethodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/PhoneAuthMethodEnableSmsSignIn", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId }, cancellationToken, timeout);
    }

    public async Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, int accountId, string phoneMethodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/PhoneAuthMethodDisableSmsSignIn", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId });
    }

    public async Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, int accountId, string phoneMethodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/PhoneAuthMethodDisableSmsSignIn", new { orgItemId = orgItemId, accountId = accountId, phoneMethodId = phoneMethodId }, cancellationToken, timeout);
    }

    /// <summary>
    /// All three pass settings are nullable and forwarded as given, so a null is not replaced by a
    /// default here; for example, passing 60, true and null sends lifeTimeMinutes 60, isUsableOnce
    /// true and startDateTime null.
    /// </summary>
    public async Task<TemporaryAccessPassAuthMethodUi> CreateTemporaryAccessPassAuthMethod(int orgItemId, int accountId, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
    {
        return await Post<TemporaryAccessPassAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreateTemporaryAccessPassAuthMethod", new { orgItemId = orgItemId, accountId = accountId, lifeTimeMinutes = lifeTimeMinutes, isUsableOnce = isUsableOnce, startDateTime = startDateTime });
    }

    /// <summary>
    /// Same body as above; the token and timeout follow the three pass settings, so all five
    /// trailing arguments may be null.
    /// </summary>
    public async Task<TemporaryAccessPassAuthMethodUi> CreateTemporaryAccessPassAuthMethod(int orgItemId, int accountId, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TemporaryAccessPassAuthMethodUi>("Organizations/Organization/ActiveUsers/EntraAuthMethods/CreateTemporaryAccessPassAuthMethod", new { orgItemId = orgItemId, accountId = accountId, lifeTimeMinutes = lifeTimeMinutes, isUsableOnce = isUsableOnce, startDateTime = startDateTime }, cancellationToken, timeout);
    }

    /// <summary>
    /// The pass is named by temporaryAccessPassMethodId, a different property name from the
    /// methodId used by the four delete calls that follow.
    /// </summary>
    public async Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, int accountId, string temporaryAccessPassMethodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteTemporaryAccessPassAuthMethod", new { orgItemId = orgItemId, accountId = accountId, temporaryAccessPassMethodId = temporaryAccessPassMethodId });
    }

    public async Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, int accountId, string temporaryAccessPassMethodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteTemporaryAccessPassAuthMethod", new { orgItemId = orgItemId, accountId = accountId, temporaryAccessPassMethodId = temporaryAccessPassMethodId }, cancellationToken, timeout);
    }

    /// <summary>
    /// DeleteFido2AuthMethod, DeleteMicrosoftAuthenticatorMethod, DeleteSoftwareOathMethod and
    /// DeleteWindowsHelloForBusinessMethod send identical bodies with the id under methodId, so
    /// only the route decides which kind of method is removed.
    /// </summary>
    public async Task DeleteFido2AuthMethod(int orgItemId, int accountId, string methodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteFido2AuthMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId });
    }

    public async Task DeleteFido2AuthMethod(int orgItemId, int accountId, string methodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteFido2AuthMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId }, cancellationToken, timeout);
    }

    public async Task DeleteMicrosoftAuthenticatorMethod(int orgItemId, int accountId, string methodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteMicrosoftAuthenticatorMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId });
    }

    public async Task DeleteMicrosoftAuthenticatorMethod(int orgItemId, int accountId, string methodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteMicrosoftAuthenticatorMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId }, cancellationToken, timeout);
    }

    public async Task DeleteSoftwareOathMethod(int orgItemId, int accountId, string methodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteSoftwareOathMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId });
    }

    public async Task DeleteSoftwareOathMethod(int orgItemId, int accountId, string methodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteSoftwareOathMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId }, cancellationToken, timeout);
    }

    public async Task DeleteWindowsHelloForBusinessMethod(int orgItemId, int accountId, string methodId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteWindowsHelloForBusinessMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId });
    }

    /// <summary>
    /// As with every second overload here, a null token or timeout is forwarded as null rather than
    /// replaced in this class.
    /// </summary>
    public async Task DeleteWindowsHelloForBusinessMethod(int orgItemId, int accountId, string methodId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/DeleteWindowsHelloForBusinessMethod", new { orgItemId = orgItemId, accountId = accountId, methodId = methodId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes no method id: the body carries only orgItemId and accountId, so nothing in it narrows
    /// the call below the account.
    /// </summary>
    public async Task RevokeMfaSessions(int orgItemId, int accountId)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/RevokeMfaSessions", new { orgItemId = orgItemId, accountId = accountId });
    }

    public async Task RevokeMfaSessions(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/EntraAuthMethods/RevokeMfaSessions", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);
    }
}
