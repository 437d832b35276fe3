/*
 * Exposes POST endpoints that list a user's Entra authentication methods, create email, phone and
 * temporary access pass methods, delete each method type, and turn SMS sign-in on or off for phone
 * methods. Every action except RevokeMfaSessions first resolves the account through
 * Proxies.ExchangeServer.GetAccountAsync, then passes orgItemId and the account's
 * UserPrincipalName to the matching Proxies.MicrosoftOnline call. The client therefore names users
 * by accountId, while the auth-method calls are addressed by principal name. Results are converted
 * to Ui DTOs through WebMapper, and the controller keeps no state of its own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

/// <summary>
/// With [ApiController], simple parameters such as orgItemId and accountId are bound from the query
/// string by default, and [controller] resolves to EntraAuthMethods, giving routes like
/// api/Organizations/Organization/ActiveUsers/EntraAuthMethods/GetUserAuthMethods.
/// </summary>
[ApiController]
[Authorize]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class EntraAuthMethodsController : ControllerBaseExt, IEntraAuthMethodsController
{
	/// <summary>
	/// The proxy provider and authorized user go straight to ControllerBaseExt, and the Proxies
	/// property used by every action is inherited from that base.
	/// </summary>
	public EntraAuthMethodsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
	{
	}

	[HttpPost]
	public async Task<AuthMethodUi[]> GetUserAuthMethods(int orgItemId, int accountId)
	{
		// The lookup must return an account, because its UserPrincipalName is read with no check;
		// the same two-step pattern repeats in every action below except RevokeMfaSessions.
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		var authMethods = await Proxies.MicrosoftOnline.GetUserAuthMethodsAsync(orgItemId, account.UserPrincipalName);
		// Each returned method is converted through WebMapper.ToAuthMethodUi into the array the
		// client receives.
		return authMethods.ToArray(WebMapper.ToAuthMethodUi);
	}

	[HttpPost]
	public async Task<EmailAuthMethodUi> CreateEmailAuthMethod(int orgItemId, int accountId, string emailAddress)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		// emailAddress is forwarded with no validation on this side, and the method the provider
		// returns is mapped to EmailAuthMethodUi.
		var authMethod = await Proxies.MicrosoftOnline.CreateEmailAuthMethodAsync(orgItemId, account.UserPrincipalName, emailAddress);
		return authMethod.ToEmailAuthMethodUi();
	}

	[HttpPost]
	public async Task DeleteEmailAuthMethod(int orgItemId, int accountId, string emailMethodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteEmailAuthMethodAsync(orgItemId, account.UserPrincipalName, emailMethodId);
	}

	[HttpPost]
	public async Task<PhoneAuthMethodUi> CreatePhoneAuthMethod(int orgItemId, int accountId, string phoneNumber, AuthPhoneTypeUi phoneType)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		// The client's AuthPhoneTypeUi is translated by WebMapper.MapEnum into the provider's
		// AuthPhoneType, because the MicrosoftOnline proxy takes the provider enum rather than the
		// Ui one.
		var authMethod = await Proxies.MicrosoftOnline.CreatePhoneAuthMethodAsync(orgItemId, account.UserPrincipalName, phoneNumber, WebMapper.MapEnum<Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.AuthPhoneType>(phoneType));
		return authMethod.ToPhoneAuthMethodUi();
	}

	[HttpPost]
	public async Task DeletePhoneAuthMethod(int orgItemId, int accountId, string phoneMethodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeletePhoneAuthMethodAsync(orgItemId, account.UserPrincipalName, phoneMethodId);
	}

	/// <summary>
	/// Enable and disable differ only in the proxy method they call, and both act on the phone
	/// method named by phoneMethodId.
	/// </summary>
	[HttpPost]
	public async Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, int accountId, string phoneMethodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.PhoneAuthMethodEnableSmsSignInAsync(orgItemId, account.UserPrincipalName, phoneMethodId);
	}

	[HttpPost]
	public async Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, int accountId, string phoneMethodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.PhoneAuthMethodDisableSmsSignInAsync(orgItemId, account.UserPrincipalName, phoneMethodId);
	}

	[HttpPost]
	public async Task<TemporaryAccessPassAuthMethodUi> CreateTemporaryAccessPassAuthMethod(int orgItemId, int accountId, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		// All three options are nullable and forwarded as they are, so an omitted lifetime,
		// single-use flag or start time reaches the provider as null rather than as a value chosen
		// here.
		var authMethod = await Proxies.MicrosoftOnline.CreateTemporaryAccessPassAuthMethodAsync(orgItemId, account.UserPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);
		return authMethod.ToTemporaryAccessPassAuthMethodUi();
	}

	[HttpPost]
	public async Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, int accountId, string temporaryAccessPassMethodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteTemporaryAccessPassAuthMethodAsync(orgItemId, account.UserPrincipalName, temporaryAccessPassMethodId);
	}

	/// <summary>
	/// The delete actions for FIDO2, Microsoft Authenticator, software OATH and Windows Hello for
	/// Business share one shape: the account lookup, then a type-specific delete keyed by methodId.
	/// </summary>
	[HttpPost]
	public async Task DeleteFido2AuthMethod(int orgItemId, int accountId, string methodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteFido2AuthMethodAsync(orgItemId, account.UserPrincipalName, methodId);
	}

	[HttpPost]
	public async Task DeleteMicrosoftAuthenticatorMethod(int orgItemId, int accountId, string methodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteMicrosoftAuthenticatorAuthMethodAsync(orgItemId, account.UserPrincipalName, methodId);
	}

	[HttpPost]
	public async Task DeleteSoftwareOathMethod(int orgItemId, int accountId, string methodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteSoftwareOathAuthMethodAsync(orgItemId, account.UserPrincipalName, methodId);
	}

	[HttpPost]
	public async Task DeleteWindowsHelloForBusinessMethod(int orgItemId, int accountId, string methodId)
	{
		var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
		await Proxies.MicrosoftOnline.DeleteWindowsHelloForBusinessAuthMethodAsync(orgItemId, account.UserPrincipalName, methodId);
	}

	[HttpPost]
	public async Task RevokeMfaSessions(int orgItemId, int accountId)
	{
		// Unlike the other actions, this one skips the account lookup and calls
		// Proxies.Organizations with accountId directly, revoking sign-in sessions rather than
		// changing a single auth method.
		await Proxies.Organizations.RevokeSignInSessionsAsync(orgItemId, accountId);
	}
}
