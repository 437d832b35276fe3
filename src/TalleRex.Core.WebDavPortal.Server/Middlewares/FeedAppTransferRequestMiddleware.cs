/*
 * Proxies requests under /RDWeb to the host of a cached app feed URL, authenticating with a cached
 * forms-auth cookie, and copies the fetched content type and bytes back to the client. A request
 * outside /RDWeb, a missing or empty cache entry, or any failed fetch sends the request to the
 * next middleware instead. Exceptions are swallowed so that a failure falls through rather than
 * surfacing as an error.
 */
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Base.Log;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
	public class FeedAppTransferRequestMiddleware
	{
		private readonly RequestDelegate _next;

		internal const string RdWebPath = "/RDWeb";

		public FeedAppTransferRequestMiddleware(RequestDelegate next)
		{
			this._next = next;
		}

		public async Task Invoke(HttpContext context, IDistributedMemoryCache memoryCache, FeedAppsConstants feedAppsConstants, IHttpClientFactory httpClientFactory)
		{
			// StartsWithSegments matches whole segments in any case, so /rdweb/x matches but
			// /RDWebX does not.
			if (!context.Request.Path.StartsWithSegments(RdWebPath, StringComparison.OrdinalIgnoreCase))
			{
				await _next(context);
				return;
			}

			try
			{
				memoryCache.TryGetValue(feedAppsConstants.AppsCookieCache, out string cacheAuthCookie);
				memoryCache.TryGetValue(feedAppsConstants.AppsUrlCache, out string cacheAppFeedUrl);

				// Both values are needed: the URL supplies the target host and the cookie supplies
				// the credential.
				if (!string.IsNullOrEmpty(cacheAppFeedUrl) && !string.IsNullOrEmpty(cacheAuthCookie))
				{
					var uri = new Uri(cacheAppFeedUrl);
					// Only scheme and authority come from the feed URL; the path and query are
					// this request's, so a request for /RDWeb/a.png?x=1 is fetched from the same
					// path on the feed's host and port.
					var diUrl = uri.Scheme + "://" + uri.Authority + context.Request.GetEncodedPathAndQuery();

					RemoteFileResult? remoteFile = await GetRemoteFileAsync(diUrl, cacheAuthCookie, httpClientFactory);
					if (remoteFile != null)
					{
						context.Response.ContentType = remoteFile.Value.ContentType;
						await context.Response.Body.WriteAsync(remoteFile.Value.Data);
						return;
					}
				}
			}
			catch { }

			await _next(context);
		}

		/// <summary>
		/// Builds a single-use client whose cookie container sends the cached value as .ASPXAUTH to
		/// the target host; a non-success status throws, and the caller's catch turns that into a
		/// fall-through.
		/// </summary>
		private static async Task<RemoteFileResult?> GetRemoteFileAsync(string url, string authCookie, IHttpClientFactory httpClientFactory)
		{
			var _cookieContainer = new CookieContainer();
			_cookieContainer.Add(new Cookie
			{
				Name = ".ASPXAUTH",
				Value = authCookie,
				Path = "/",
				Domain = new System.Uri(url).Host
			});

			var handler = new HttpClientHandler { CookieContainer = _cookieContainer };

			var httpClientHandler = HttpRequestHelper.DebugIgnoreCert(handler);
			using var httpClient = new HttpClient(httpClientHandler);
			var response = await httpClient.GetAsync(url);
			response.EnsureSuccessStatusCode();
			// A response without a Content-Type header yields an empty content type.
			var contentType = response.Content.Headers.ContentType?.ToString() ?? "";
			var data = await response.Content.ReadAsByteArrayAsync();
			return new RemoteFileResult(data, contentType);
		}

		private readonly record struct RemoteFileResult(byte[] Data, string ContentType);
	}
}
