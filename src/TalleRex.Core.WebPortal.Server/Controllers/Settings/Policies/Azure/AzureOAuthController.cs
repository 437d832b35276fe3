/*
 * Receives OAuth callbacks posted as forms and passes them on to the client app. Each handler
 * reads the posted state and picks a client route. It then stores the whole posted form in server
 * session under a fresh random id, writes that id to a secure cookie that expires 60 seconds
 * later, and redirects to the client URL. The form can later be found in session using the cookie
 * value. AzureOAuth and AipOAuth go through RedirectToUi, which checks a nonce and a package id in
 * the state. TenantAppOAuth parses a flow type and an organization item id and calls
 * RedirectWithCookie, which does no nonce check.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
	[Route("api/")]
	[ApiController]
    public class AzureOAuthController : ControllerBaseExt
    {
        /// <summary>
        /// The clock is used only to set the 60-second cookie expiry.
        /// </summary>
        readonly IClock _clock;

        public AzureOAuthController(IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            IClock clock) : base(proxies, authorizedUser)
        {
            _clock = clock;
        }

        [Route("AzureOAuthV2"), HttpPost]
        public async Task AzureOAuth()
        {
			// All response work, the cookie, session entry and redirect, happens inside
			// RedirectToUi; the await only makes the method asynchronous.
			RedirectToUi(AzureCspPolicyUi.AzureOAuthSessionKey, AzureCspPolicyService.OAuthNonceCookie);
			await Task.CompletedTask;
        }

		[Route("TenantAppOAuth"), HttpPost]
	    public Task TenantAppOAuth()
	    {
		    string state = Request.Form["state"].ToString();
		    string[] stateData = state.Split('|');
		    // A state with fewer than two pipe-separated parts ends the request with no cookie,
		    // session entry or redirect.
		    if (stateData.Length < 2)
		    {
			    return Task.CompletedTask;
		    }

		    string flowType = stateData[0];
		    string orgItemId = stateData[1];

		    // A flow type other than the two cases leaves the response untouched.
		    switch (flowType)
		    {
			    case "bprt":
				    // For example, state "bprt|17|5|9" gives userId=9&packageId=5&orgItemId=17,
				    // while "bprt|17|5" has fewer than four parts and yields only orgItemId=17.
				    string bprtRedirectUrl = stateData.Length >= 4
					    ? $"/organizations/azure/azure-settings?userId={stateData[3]}&packageId={stateData[2]}&orgItemId={orgItemId}"
					    : $"/organizations/azure/azure-settings?orgItemId={orgItemId}";
				    RedirectWithCookie("BprtOAuthSession", bprtRedirectUrl);
				    break;
			    case "m365backup":
				    // The optional third part is compared case-insensitively, so
				    // "m365backup|17|Notify" adds &enrolNotifications=1, and an unknown or missing
				    // action adds nothing.
				    string action = stateData.Length >= 3 ? stateData[2] : string.Empty;
				    string actionQueryParam;
				    if (string.Equals(action, "canceltakeover", StringComparison.OrdinalIgnoreCase))
				    {
					    actionQueryParam = "&cancelTakeover=1";
				    }
				    else if (string.Equals(action, "takeoverconfirmed", StringComparison.OrdinalIgnoreCase))
				    {
					    actionQueryParam = "&takeoverConfirmed=1";
				    }
				    else if (string.Equals(action, "notify", StringComparison.OrdinalIgnoreCase))
				    {
					    actionQueryParam = "&enrolNotifications=1";
				    }
				    else
				    {
					    actionQueryParam = string.Empty;
				    }

				    RedirectWithCookie("M365BackupOAuthSession", $"/organizations/microsoft-365/backup/settings?orgItemId={orgItemId}{actionQueryParam}");
				    break;
		    }

		    return Task.CompletedTask;
	    }

        [Route("AipOAuthV2"), HttpPost]
        public async Task AipOAuth()
        {
	        RedirectToUi(AzureCspPolicyUi.AipOAuthSessionKey, AipPolicyService.OAuthNonceCookie);
	        await Task.CompletedTask;
        }

		/// <summary>
		/// Stores the posted form in session under a fresh id, puts the id in a cookie with the
		/// given name, and redirects.
		/// </summary>
		private void RedirectWithCookie(string cookieName, string redirectUrl)
		{
			var sessionId = SecurityUtils.CreateSecureGuid().ToString("D", CultureInfo.InvariantCulture);
			// Joins every posted field as key=value with ampersands, so fields a=1 and b=2 become
			// "a=1&b=2".
			var formData = string.Join("&", Request.Form.Keys.Select(o => $"{o}={Request.Form[o]}"));

			var options = new CookieOptions
			{
				Expires = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(60),
				Secure = true
			};

			// The cookie and session entry are set on this response before the redirect is issued.
			Response.Cookies.Append(cookieName, sessionId, options);
			HttpContext.Session.SetString(sessionId, formData);
			Response.Redirect(ToClientAppUrl(redirectUrl));
		}

		/// <summary>
		/// Checks the nonce, builds the policy edit URL for the package named in the state, then
		/// does the same session, cookie and redirect steps as RedirectWithCookie.
		/// </summary>
		private void RedirectToUi(string oAuthSessionKey, string nonceCookie)
		{
			var sessionId = SecurityUtils.CreateSecureGuid().ToString("D", CultureInfo.InvariantCulture);
			var state = Request.Form["state"].ToString();

			var stateData = state.Split('|').ToArray();
			// The second state segment must be the nonce kept in this browser's cookie, and the first
			// must parse as an integer package id; otherwise an exception is thrown and no redirect
			// or cookie is set.
			OAuth2Utils.CheckStateNonce(HttpContext, nonceCookie, stateData.ElementAtOrDefault(1));
			var userPackageId = int.Parse(stateData[0], CultureInfo.InvariantCulture);

			var redirectUrlParams = new QueryParams
			{
				{QueryParam.UserAccountPolicySettings_SettingsControl, "SettingsAzurePolicy"},
				{QueryParam.UserAccountPolicySettings_SettingsName, EnterpriseServer.Base.Users.UserSettings.AZURE_POLICY}
			};
			// The URL points at the user account policy edit page for userPackageId and opens the
			// Azure policy settings control.
			var redirectUrl = UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, userPackageId, queryParams: redirectUrlParams);

			var formData = string.Join("&", Request.Form.Keys.Select(o => $"{o}={Request.Form[o]}"));
			var options = new CookieOptions
			{
				Expires = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(60),
				Secure = true
			};

			Response.Cookies.Append(oAuthSessionKey, sessionId, options);
			HttpContext.Session.SetString(sessionId, formData);
			Response.Redirect(ToClientAppUrl(redirectUrl));
		}
    }
}
