/*
 * Serves shared password lists opened through a public link, for visitors who may not be signed in
 * to the portal. The POST actions allow anonymous access and send the link, the caller's IP
 * address and, when a Microsoft external login cookie is present, a session key to
 * Proxies.OrganizationsNoSecure. Two GET actions on fixed routes return the list as an HTML page
 * and a single password as plain text, built as raw HTTP response messages.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using System.Net;
using System.Net.Http.Headers;
using System.Text;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared.Auth;
using Microsoft.AspNetCore.Authentication;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
	[ApiController, Route("api/Documentation/[controller]/[action]"), Authorize]
	public class PasswordsListViewController : ControllerBaseExt, IPasswordsListViewController
	{

		public PasswordsListViewController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
		{
		}

		[HttpPost, AllowAnonymous]
		public async Task<PasswordsListViewModelUi> GetPasswordsList(string publicLink)
		{
			// A null session key is expected here: it stays null unless the visitor signed in
			// through the Microsoft external login.
			var sessionKey = await GetSessionKeyAsync();
			var clientIp = GetClientIP();

			var result = await Proxies.OrganizationsNoSecure.GetPasswordsListAsync(publicLink, clientIp, sessionKey);
			return result.ToPasswordsListViewModelUi();
		}

		[HttpPost, AllowAnonymous]
		public async Task<string> GetPassword(string publicLink, int id)
		{
			var sessionKey = await GetSessionKeyAsync();
			var clientIp = GetClientIP();

			// This is the same proxy call that GetItem makes, but with the session key added, and
			// the password string is returned directly.
			var result = await Proxies.OrganizationsNoSecure.PressShowPasswordButtonAccessTokenLinkAsync(publicLink, id, clientIp, sessionKey);
			return result;
		}

		[HttpPost, AllowAnonymous]
		public async Task<bool> IsPasswordsListRequiresAuthorization(string publicLink)
		{
			var clientIp = GetClientIP();

			// Only the IP address goes with the link, so this answer does not depend on whether
			// the visitor is signed in.
			var result = await Proxies.OrganizationsNoSecure.IsPasswordsListRequiresAuthorizationAsync(publicLink, clientIp);
			return result;
		}

		/// <summary>
		/// Download HTML content
		/// </summary>
		/// <param name="id">PasswordsListGuid</param>
		[HttpGet, Route("~/api/PasswordsListView")]
		public async Task<IActionResult> Get(System.Guid id)
		{
			// The leading tilde makes the route absolute, so this action sits at
			// api/PasswordsListView rather than under the controller route; it has no
			// AllowAnonymous, so the class-level Authorize applies.
			var response = new HttpResponseMessage(HttpStatusCode.OK);
			var clientIp = GetClientIP();

			// The Guid is formatted in its default hyphenated form before it reaches the proxy,
			// which returns the page as bytes.
			var content = await Proxies.OrganizationsNoSecure.PressPasswordsListAccessTokenLinkAsync(id.ToString(), clientIp);
			// The bytes are decoded as UTF-8, and the content type is then replaced with
			// text/html, which drops the charset parameter StringContent had set.
			response.Content = new StringContent(Encoding.UTF8.GetString(content));
			response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");
			// Wrapping the message carries the status and headers built above into the
			// IActionResult.
			return new HttpResponseMessageResult(response);
		}

		/// <summary>
		/// Get password
		/// </summary>
		/// <param name="id">PasswordsListGuid</param>
		/// <param name="itemId">PasswordListItem ItemId</param>
		[HttpGet, Route("~/api/PasswordsListView/GetItem")]
		public async Task<IActionResult> GetItem(string id, int itemId)
		{
			var response = new HttpResponseMessage(HttpStatusCode.OK);
			var clientIp = GetClientIP();

			// Unlike GetPassword, this call passes no session key.
			var content = await Proxies.OrganizationsNoSecure.PressShowPasswordButtonAccessTokenLinkAsync(id, itemId, clientIp);
			response.Content = new StringContent(content);
			response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/plain");
			return new HttpResponseMessageResult(response);
		}

		private async Task<string> GetSessionKeyAsync()
		{
			// Authenticates against the external login cookie scheme alone, without changing the
			// request's current user.
			var resultCookie = await HttpContext.AuthenticateAsync(AuthConsts.MicrosoftExternalLoginCookieScheme);
			if (resultCookie.Succeeded && resultCookie.Principal != null) // Microsoft User
				return resultCookie.Principal.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
			return null;
		}

		private string GetClientIP()
		{
			// Each action gets the client address through the shared request helper, so all of
			// them resolve it the same way.
			return HttpRequestHelper.GetClientIP(Request);
		}
	}
}
