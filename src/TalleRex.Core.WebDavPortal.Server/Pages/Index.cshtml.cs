/*
 * Page model for the portal's index page. On GET it may first redirect a device-session login to
 * an external login provider; otherwise it loads the branding policy and fills the title,
 * description, icons, analytics values, view-mode body classes and Open Graph tags the page
 * renders. Absolute URLs join _publicBaseUrl, taken from the branding's portal URL or else the
 * request's scheme and host, with a relative path, so that field must be set before any
 * AbsoluteUrl call. Failures in the external login and analytics lookups fall back quietly instead
 * of failing the page.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebDavPortal.Server.Mapper;

namespace TalleRex.Core.WebDavPortal.Server.Pages
{
	public class IndexModel : PageModel
	{
		private readonly IProxyProvider _proxies;

		/// <summary>
		/// Session keys for the external login flow.
		/// </summary>
		private const string SessionExternalLoginTypeKey = "externalLoginType";
		private const string SessionExternalLoginCallbackUrlKey = "externalLoginCallbackUrl";
		private const string SessionExternalLoginCallbackTypeKey = "externalLoginCallbackType";

		/// <summary>
		/// Defaults keep the string properties non-null before OnGetAsync runs; AppleTouchIconUrl,
		/// GoogleAnalyticsId, GoogleAnalyticsPageLocation and OgImageUrl start as null.
		/// </summary>
		public IndexModel(IProxyProvider proxies)
		{
			_proxies = proxies;
			PageTitle = string.Empty;
			Description = string.Empty;
			MainFaviconIcon = "./img/favicon-194x194.png";
			OgTitle = string.Empty;
			OgDescription = string.Empty;
			OgUrl = string.Empty;
			ViewModeBodyClass = string.Empty;
			_publicBaseUrl = string.Empty;
		}

		public string PageTitle { get; set; }
		public string Description { get; set; }
		public string MainFaviconIcon { get; set; }
		public string AppleTouchIconUrl { get; set; }
		public string GoogleAnalyticsId { get; set; }
		public string GoogleAnalyticsPageLocation { get; set; }
		public string OgTitle { get; set; }
		public string OgDescription { get; set; }
		public string OgImageUrl { get; set; }
		public string OgUrl { get; set; }
		public string ViewModeBodyClass { get; set; }

		public async Task<IActionResult> OnGetAsync()
		{
			var externalLoginRedirect = await TryGetDeviceAuthExternalLoginRedirect();
			if (externalLoginRedirect != null)
				return externalLoginRedirect;

			UserSettings settings = await _proxies.Auth.GetBrandingPolicyAsync();
			BrandingPolicy policy = WebDavMapper.ToBrandingPolicy(settings);

			PageTitle = LocalizationHelper.LocalizeFormat<IndexModel>(this, "PageTitleFormat", policy.CompanyName).Trim();
			Description = LocalizationHelper.LocalizeFormat<IndexModel>(this, "Description", policy.CompanyName).Trim();
			// The favicon is served through the API only when the policy names a custom one;
			// otherwise the bundled image is kept.
			MainFaviconIcon = string.IsNullOrWhiteSpace(policy.FaviconUrl) ? "./img/favicon-194x194.png" : "/api/auth/favicon";
			AppleTouchIconUrl = string.IsNullOrWhiteSpace(policy.AppleTouchIconWebDav) ? null : "/api/auth/AppleTouchIcon";
			GoogleAnalyticsId = await GetAccountId();
			ViewModeBodyClass = BrandingViewModeCss.ToBodyClasses(
				settings[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW],
				settings[UserSettings.BRANDING_POLICY_VIEW_MODE_THEME],
				settings[UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN],
				settings[UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE]);

			// Must run before the page location and Open Graph URLs below; the trailing slash is
			// trimmed so appending "/path" never produces a double slash.
			_publicBaseUrl = string.IsNullOrWhiteSpace(policy.WebDavPortalUrl)
				? $"{Request.Scheme}://{Request.Host}"
				: policy.WebDavPortalUrl.Trim().TrimEnd('/');
			GoogleAnalyticsPageLocation = AbsoluteUrl("/" + AnalyticsUrlHelper.SanitizePath(Request.Path.Value));
			BuildOpenGraph(policy);

			return Page();
		}

		/// <summary>
		/// When <c>/auth/login</c> is opened with a <c>deviceSession</c> query parameter by a visitor
		/// who is not signed in and has no external login cookie, and external login is enabled for
		/// the WebDAV portal, stores the external login type, callback URL and callback type in
		/// session and redirects to the external login challenge URL. Returns null otherwise.
		/// </summary>
		private async Task<IActionResult> TryGetDeviceAuthExternalLoginRedirect()
		{
			// Trailing slashes and case are ignored, so "/Auth/Login/" also matches.
			string path = (Request.Path.Value ?? string.Empty).TrimEnd('/').ToLowerInvariant();
			if (path != "/auth/login")
				return null;

			// A missing, empty or whitespace-only deviceSession value means this is an ordinary
			// login.
			if (!Request.Query.TryGetValue("deviceSession", out var sidValues) || string.IsNullOrWhiteSpace(sidValues))
				return null;

			if (User?.Identity?.IsAuthenticated == true)
				return null;

			if (Request.Cookies.ContainsKey(Shared.Auth.AuthConsts.ExternalLoginCookieName))
				return null;

			bool enabled;
			// If the check fails, the normal login page is shown.
			try
			{
				enabled = await _proxies.Auth.IsExternalLoginEnabledAsync(ExternalLoginDest.WebDAV, ExternalLoginType.WebDAVAuth);
			}
			catch
			{
				// Fall back to the stock login UI.
				return null;
			}
			if (!enabled)
				return null;

			// The callback keeps the query string, including `deviceSession=`.
			string callbackUrl = $"{Request.Path}{Request.QueryString}";

			// The session values are written before the challenge URL is fetched, so they stay set
			// even when that fetch fails and null is returned.
			HttpContext.Session.SetInt32(SessionExternalLoginTypeKey, (int)ExternalLoginType.WebDAVAuth);
			HttpContext.Session.SetString(SessionExternalLoginCallbackUrlKey, callbackUrl);
			HttpContext.Session.SetInt32(SessionExternalLoginCallbackTypeKey, 0);

			string challengeUrl;
			try
			{
				challengeUrl = await _proxies.Auth.GetExternalLoginChallengeUrlAsync(ExternalLoginDest.WebDAV, ExternalLoginType.WebDAVAuth);
			}
			catch
			{
				return null;
			}

			if (string.IsNullOrEmpty(challengeUrl))
				return null;

			return new RedirectResult(challengeUrl);
		}

		private void BuildOpenGraph(BrandingPolicy policy)
		{
			// Unlike the analytics location, the Open Graph URL uses the raw request path.
			OgUrl = AbsoluteUrl(Request.Path);
			OgDescription = Description;

			string path = (Request.Path.Value ?? string.Empty).TrimEnd('/').ToLowerInvariant();
			// These prefixes are checked after the trim and lowercasing, so any casing of a reset
			// route gets the reset title and image.
			bool isResetRoute = path.StartsWith("/account/password-reset")
				|| path.StartsWith("/auth/password-reset")
				|| path.StartsWith("/account/passwordresetlogin");

			if (isResetRoute)
			{
				OgTitle = LocalizationHelper.Localize<IndexModel>(this, "OgTitleResetPassword");
				if (!string.IsNullOrEmpty(policy.FocusImageResetPasswordWebDav))
					OgImageUrl = AbsoluteUrl($"/api/auth/FocusImage?type={FocusImageType.ResetPassword}");
				return;
			}

			OgTitle = LocalizationHelper.Localize<IndexModel>(this, "OgTitleAccessPortal");
			if (!string.IsNullOrEmpty(policy.FocusImageWebDav))
				OgImageUrl = AbsoluteUrl("/api/auth/FocusImage");
		}

		private string _publicBaseUrl;

		/// <summary>
		/// Plain concatenation; relative must start with '/' for the result to be a valid URL.
		/// </summary>
		private string AbsoluteUrl(string relative) => _publicBaseUrl + relative;

		/// <summary>
		/// Returns the stored account id, an empty string when settings come back without that key,
		/// and null when the settings are null or the call throws.
		/// </summary>
		private async Task<string> GetAccountId()
		{
			try
			{
				var systemSettings = await _proxies.System.GetSystemSettingsAsync("GoogleAccountId");
				return systemSettings?.GetValueOrDefault("GoogleAccountId", string.Empty);
			}
			catch
			{
				return null;
			}
		}
	}
}
