/*
 * Signs a request in as a mailbox account when its Authorization header carries an opaque GUID
 * access token rather than a JWT, then always hands the request on. Invoke runs the token check to
 * completion before calling the next delegate. The check returns quietly at the first mismatch,
 * and any exception is logged as a warning and swallowed, so a bad token never stops the pipeline.
 */
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Log;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
	public class AccessTokenMiddleware
	{
		private readonly RequestDelegate _next;

		public AccessTokenMiddleware(RequestDelegate next)
		{
			_next = next;
		}


		public async Task Invoke(HttpContext context, AccessTokenManager tokenManager, ApiAuthManager authManager, IProxyProvider proxyProvider)
		{
			await ParseTokenForFileController(context, tokenManager, authManager, proxyProvider);
			await _next(context);
		}

		private const string Bearer = "Bearer ";

		private static async Task ParseTokenForFileController(HttpContext context, AccessTokenManager tokenManager, ApiAuthManager authManager, IProxyProvider proxyProvider)
		{
			try
			{
				if (!context.Request.Headers.TryGetValue("Authorization", out var authHeader))
					return;

				string jwt = authHeader.FirstOrDefault();
				if (string.IsNullOrEmpty(jwt))
					return;

				// A dot marks a JWT, which is left alone here; only a bare token id goes further.
				if (jwt.Contains('.'))
					return;

				if (!jwt.StartsWith(Bearer, StringComparison.OrdinalIgnoreCase))
					return;

				string tokenString = jwt.Substring(Bearer.Length).Trim();
				// The prefix matches in any case, so "bearer <guid>" passes; the rest, trimmed,
				// must parse as a GUID or the request is left unauthenticated.
				if (!Guid.TryParse(tokenString, out Guid tokenId))
					return;

				await tokenManager.ClearExpiredTokens();
				TalleRex.EnterpriseServer.Base.HostedSolution.WebDavAccessToken token = await tokenManager.GetToken(tokenId);
				if (token == null)
					return;

				// The token's item id and account id select the account, and login uses its user
				// principal name with a null second argument.
				TalleRex.Providers.Base.HostedSolution.ExchangeAccount account = await proxyProvider.ExchangeServer.GetAccountAsync(token.ItemId, token.AccountId);
				if (account != null)
					await authManager.Login(account.UserPrincipalName, null);
			}
			catch (Exception ex)
			{
				Log.WriteWarning("AccessTokenMiddleware: Failed to parse access token: " + ex.Message);
			}
		}
	}
}
