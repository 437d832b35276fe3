/*
 * Serves authenticated API endpoints that list the remote desktop applications an RDS web feed
 * publishes for the calling user. GetFeedApps first checks a per-user cache and then the
 * organization's remote apps quota. It then reads a feed URL and auth cookie that other code
 * shares in the memory cache. With both present, GetAppsFromFeed downloads the feed XML,
 * ParseConnectionResourceInfo extracts each resource, and the two HTTP helpers fetch each app's
 * RDP file and icon with the cookie. Errors in these steps are written to the audit log and turn
 * into false or empty results.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Tasks;
using System.Net;
using System.Xml;

namespace TalleRex.Core.WebDavPortal.Server.Controllers
{
	[ApiController]
	[Authorize]
	[Route("api/[controller]/[action]")]
	public class FeedAppsController : ControllerBase, IFeedAppsController
	{
		private readonly ApiAuthManager _authManager;
		/// <summary>
		/// One cache holds both the per-user app lists (keyed by login) and the backend-wide feed
		/// URL and cookie (keyed by names from _feedAppsConstants).
		/// </summary>
		private readonly IDistributedMemoryCache _memoryCache;
		private readonly FeedAppsConstants _feedAppsConstants;
		private readonly IHttpClientFactory _httpClientFactory;
		private readonly IProxyProvider _proxies;
		private readonly RemoteAppsQuotaService _remoteAppsQuota;

		public FeedAppsController(
			ApiAuthManager authManager,
			IDistributedMemoryCache memoryCache,
			FeedAppsConstants feedAppsConstants,
			IHttpClientFactory httpClientFactory,
			IProxyProvider proxies,
			RemoteAppsQuotaService remoteAppsQuota)
		{
			_authManager = authManager;
			_memoryCache = memoryCache;
			_feedAppsConstants = feedAppsConstants;
			_httpClientFactory = httpClientFactory;
			_proxies = proxies;
			_remoteAppsQuota = remoteAppsQuota;
		}

		[HttpPost]
		public async Task<bool> IsRemoteAppsAvailable()
		{
			// A missing user throws before the try block, so this case is not audited and reaches
			// the caller.
			var user = (_authManager.User) ?? throw new UnauthorizedAccessException();

			try
			{
				return await _remoteAppsQuota.HasRemoteAppsQuotaAsync(user.OrgItemId);
			}
			catch (Exception ex)
			{
				await _proxies.Auth.WriteAuditLogAsync(
					AuditLogSeverity.Error,
					AuditLogSource.User,
					"IsRemoteAppsAvailable",
					user.Login ?? string.Empty,
					$"Error checking Remote Desktop quota: {ex.Message}");
				// Any failure of the quota check is reported as no remote apps being available.
				return false;
			}
		}

		[HttpPost]
		public async Task<FeedAppDto[]> GetFeedApps()
		{
			var user = (_authManager.User) ?? throw new UnauthorizedAccessException();

			try
			{
				// Check user-specific apps cache
				_memoryCache.TryGetValue<List<FeedAppDto>>(user.Login + "_FeedAppsCache", out var cachedApps);
				// A cache hit skips the quota check, so a quota change shows only once the entry
				// expires, after 30 seconds or 5 minutes.
				if (cachedApps != null)
				{
					return cachedApps.ToArray();
				}

				var apps = new List<FeedAppDto>();

				var hasRemoteAppsQuota = await _remoteAppsQuota.HasRemoteAppsQuotaAsync(user.OrgItemId);
				if (!hasRemoteAppsQuota)
				{
					// This empty result is not cached, so the quota is checked again on every
					// call.
					return apps.ToArray();
				}

				// Check backend-wide RDS session cache
				_memoryCache.TryGetValue(_feedAppsConstants.AppsCookieCache, out string? feedAuthCookie);
				_memoryCache.TryGetValue(_feedAppsConstants.AppsUrlCache, out string? feedUrl);
				// If either value is missing, apps stays empty and is cached for only 30 seconds
				// below.
				if (!string.IsNullOrEmpty(feedUrl) && !string.IsNullOrEmpty(feedAuthCookie))
				{
					apps = await GetAppsFromFeed(feedUrl, feedAuthCookie);
				}

				// Cache short for empty results to recover from RDS quota limits, long for valid apps
				TimeSpan cacheTime = apps.Count == 0
					? TimeSpan.FromSeconds(30)
					: TimeSpan.FromMinutes(5);

				// The expiration is an absolute time computed from the local clock.
				_memoryCache.Set(user.Login + "_FeedAppsCache", apps, DateTime.Now.Add(cacheTime));

				return apps.ToArray();
			}
			catch (Exception ex)
			{
				await _proxies.Auth.WriteAuditLogAsync(
					AuditLogSeverity.Error,
					AuditLogSource.User,
					"GetFeedApps",
					user.Login ?? string.Empty,
					$"Error retrieving feed apps: {ex.Message}");
				return [];
			}
		}

		private async Task<List<FeedAppDto>> GetAppsFromFeed(string feedUrlString, string authCookie)
		{
			var apps = new List<FeedAppDto>();

			try
			{
				// Parsing first makes a malformed URL fail into the outer catch before any request
				// is sent.
				var feedUrl = new Uri(feedUrlString);

				// The suffix is joined as plain text, so the stored URL must not end with a slash.
				var connectionUrl = feedUrlString + "/webfeed.aspx";

				string connectionInfo = await GetDataWithUrlAsync(connectionUrl, authCookie);

				// GetDataWithUrlAsync trims the body, so a whitespace-only body also counts as
				// empty here.
				if (string.IsNullOrEmpty(connectionInfo)) return apps;

				var resources = ParseConnectionResourceInfo(connectionInfo);

				foreach (var resourceInfo in resources)
				{
					var app = new FeedAppDto
					{
						Name = resourceInfo.Title,
						CollectionName = feedUrl.Host
					};

					// Fetch RDP contents
					try
					{
						// resourceInfo.AppUrl is relative to the feed host
						app.RdpContents = await GetDataWithUrlAsync(feedUrl.GetLeftPart(UriPartial.Authority) + resourceInfo.AppUrl, authCookie);
					}
					catch (Exception ex)
					{
						// Log audit
						await _proxies.Auth.WriteAuditLogAsync(
							AuditLogSeverity.Warning,
							AuditLogSource.User,
							"FetchRdpConfig",
							resourceInfo.Title,
							$"Failed to fetch RDP config: {ex.Message}");
					}

					// Fetch App Icons
					try
					{
						// GetLeftPart(Authority) keeps only scheme, host and port, so the feed
						// path is dropped and the resource's host-relative path is appended to it.
						var (data, contentType) = string.IsNullOrEmpty(resourceInfo.ImageFilePath)
							? (Array.Empty<byte>(), "")
							: await GetRemoteFileAsync(feedUrl.GetLeftPart(UriPartial.Authority) + resourceInfo.ImageFilePath, authCookie);
						// An empty icon body leaves IconBase64 unset rather than producing an
						// empty data URI.
						if (data.Length > 0)
						{
							app.IconBase64 = $"data:{contentType};base64," + Convert.ToBase64String(data);
						}
					}
					catch (Exception ex)
					{
						await _proxies.Auth.WriteAuditLogAsync(
							AuditLogSeverity.Warning,
							AuditLogSource.User,
							"FetchAppIcon",
							resourceInfo.Title,
							$"Failed to fetch icon: {ex.Message}");
					}

					// The app is added even when its RDP or icon fetch failed, with those fields
					// left unset.
					apps.Add(app);
				}
			}
			catch (Exception ex)
			{
				// The list is returned as far as it got, so a failure partway through still yields
				// the apps built so far.
				await _proxies.Auth.WriteAuditLogAsync(
					AuditLogSeverity.Error,
					AuditLogSource.User,
					"GetAppsFromFeed",
					feedUrlString,
					$"Error fetching apps from RDS feed: {ex.Message}");
			}

			return apps;
		}

		private static List<ConnectionResourceInfo> ParseConnectionResourceInfo(string connectionXml)
		{
			var result = new List<ConnectionResourceInfo>();
			// XML that fails to load yields an empty list, and an error inside the loop keeps the
			// resources parsed up to that point.
			if (string.IsNullOrEmpty(connectionXml)) return result;

			try
			{
				var doc = new XmlDocument();
				doc.LoadXml(connectionXml);

				var nsmgr = new XmlNamespaceManager(doc.NameTable);
				// The XPath queries use the tswf prefix, which only resolves through this manager.
				nsmgr.AddNamespace("tswf", "http://schemas.microsoft.com/ts/2007/05/tswf");

				var resourceNodes = doc.SelectNodes("/tswf:ResourceCollection/tswf:Publisher/tswf:Resources/tswf:Resource", nsmgr);
				if (resourceNodes == null) return result;

				for (int i = 0; i < resourceNodes.Count; i++)
				{
					var resource = resourceNodes[i];
					if (resource == null) continue;

					var info = new ConnectionResourceInfo
					{
						Title = resource.Attributes?["Title"]?.Value ?? ""
					};

					// IconRaw is preferred, then Icon48, then Icon32.
					var iconPath = resource.SelectSingleNode("tswf:Icons/tswf:IconRaw", nsmgr)
								?? resource.SelectSingleNode("tswf:Icons/tswf:Icon48", nsmgr)
								?? resource.SelectSingleNode("tswf:Icons/tswf:Icon32", nsmgr);

					// Only the first HostingTerminalServer's ResourceFile is used.
					var hostingFilePath = resource.SelectSingleNode("tswf:HostingTerminalServers/tswf:HostingTerminalServer/tswf:ResourceFile", nsmgr);

					// Missing attributes become empty strings, and an empty ImageFilePath makes
					// GetAppsFromFeed skip the icon download.
					info.ImageFilePath = iconPath?.Attributes?["FileURL"]?.Value ?? "";
					info.AppUrl = hostingFilePath?.Attributes?["URL"]?.Value ?? "";

					result.Add(info);
				}
			}
			catch
			{
				// ignore parse errors
			}

			return result;
		}

		private async Task<string> GetDataWithUrlAsync(string url, string authCookie)
		{
			var baseAddress = new Uri(url);
			var cookieContainer = new CookieContainer();
			// The shared feed cookie is sent as .ASPXAUTH, scoped to the request host and the root
			// path.
			var cookie = new Cookie(".ASPXAUTH", authCookie) { Path = "/", Domain = baseAddress.Host };
			cookieContainer.Add(cookie);

			using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler
			{
				CookieContainer = cookieContainer
			});
			using var httpClient = new HttpClient(handler);

			var response = await httpClient.GetAsync(url);
			// A non-success status throws, and GetAppsFromFeed catches and audits it.
			response.EnsureSuccessStatusCode();

			var contents = await response.Content.ReadAsStringAsync();
			return contents.Trim();
		}

		private async Task<(byte[] Data, string ContentType)> GetRemoteFileAsync(string url, string authCookie)
		{
			var cookieContainer = new CookieContainer();
			var cookie = new Cookie(".ASPXAUTH", authCookie) { Path = "/", Domain = new Uri(url).Host };
			cookieContainer.Add(cookie);

			using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler
			{
				CookieContainer = cookieContainer
			});
			using var httpClient = new HttpClient(handler);

			var response = await httpClient.GetAsync(url);
			response.EnsureSuccessStatusCode();

			// The full header value, parameters included, goes into the data URI, and image/png is
			// assumed when no content type is sent.
			var contentType = response.Content.Headers.ContentType?.ToString() ?? "image/png";
			var data = await response.Content.ReadAsByteArrayAsync();

			return (data, contentType);
		}

		/// <summary>
		/// Holds the values parsed from one feed Resource node, each defaulting to an empty string.
		/// </summary>
		private class ConnectionResourceInfo
		{
			public string Title { get; set; } = "";
			public string ImageFilePath { get; set; } = "";
			public string AppUrl { get; set; } = "";
		}
	}
}
