/*
 * Builds a user's remote app list from a remote desktop web feed, then trims it against what the
 * calling agent already holds. GetUserRemoteAppsFromFeedAsync first checks the distributed cache
 * for the login. On a miss, FetchFromRdsFeedAsync creates a one-time token, reports its hash
 * through the caller's callback and exchanges the raw token for an auth cookie. It then downloads
 * the feed XML and, for each listed app, its .rdp file and icon. Icons are cached separately by
 * URL, so users on the same host share them. ApplyHashComparison then blanks content whose hash
 * matches the agent's copy.
 */
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using Microsoft.Extensions.Caching.Distributed;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Builds each user's app list from the remote desktop web feed and keeps a non-empty list in the
/// distributed cache, keyed by login, so repeated calls within the TTL make no feed requests.
/// </summary>
public class RdsFeedService
{
	/// <summary>
	/// The per-user list expires 30 minutes after it is written. Icons last 4 hours because their
	/// cache key is the icon URL, not the login.
	/// </summary>
	private static readonly TimeSpan PerUserCacheTtl = TimeSpan.FromMinutes(30);
	private static readonly TimeSpan IconCacheTtl = TimeSpan.FromHours(4);

	private readonly IExternalDnsResolver _externalDnsResolver;

	public RdsFeedService(IExternalDnsResolver externalDnsResolver)
	{
		_externalDnsResolver = externalDnsResolver;
	}

	public async Task<UserRemoteAppsResult> GetUserRemoteAppsFromFeedAsync(
		int accountId,
		string login,
		Action<int, string> setRdsTokenAction,
		IDistributedCache cache,
		GetUserRemoteAppsRequest? agentHashes = null)
	{
		// Feed URL resolution takes the login, and only a login containing '@' is accepted.
		// Anything else yields an empty result without touching the cache or the network.
		if (string.IsNullOrEmpty(login) || !login.Contains("@"))
		{
			Log.WriteWarning($"RdsFeedService: no email-style login for accountId {accountId}");
			return new UserRemoteAppsResult();
		}

		var fullResult = TryGetCachedResult(cache, login);

		if (fullResult == null)
		{
			fullResult = await FetchFromRdsFeedAsync(accountId, login, setRdsTokenAction, cache);
			// An empty list is never cached, so after a failed or empty fetch the next call goes
			// to the feed again. Exceptions from the auth or feed request are not caught here and
			// reach the caller.
			if (fullResult.Apps.Count > 0)
			{
				CacheResult(cache, login, fullResult);
			}
		}
		else
		{
			Log.WriteInfo($"RdsFeedService: using cached result for {login} ({fullResult.Apps.Count} apps)");
		}

		// Trimming runs after caching, so the cache always holds full .rdp and icon content.
		return ApplyHashComparison(fullResult, agentHashes);
	}

	private async Task<UserRemoteAppsResult> FetchFromRdsFeedAsync(
		int accountId,
		string login,
		Action<int, string> setRdsTokenAction,
		IDistributedCache cache)
	{
		var result = new UserRemoteAppsResult();

		string? feedBaseUrl = RemoteAppHelper.GetAppsFeedUrlForUser(_externalDnsResolver, login);
		if (string.IsNullOrEmpty(feedBaseUrl))
		{
			Log.WriteWarning($"RdsFeedService: could not resolve RDS feed URL for {login}");
			return result;
		}

		// The callback stores the Base64 SHA-1 of this GUID for the account before the auth
		// request goes out. That request sends the raw GUID in its query string.
		string rdsToken = Guid.NewGuid().ToString();

		string hashedToken = ComputeSha1Base64(rdsToken);
		setRdsTokenAction(accountId, hashedToken);

		Uri feedUri = new(feedBaseUrl);
		string authFormUrl = new Uri(new Uri(feedUri.Scheme + "://" + feedUri.Authority), "RDWeb/TalleRexFeedLogin/WebDavWebFeedLogin.aspx?login=" + Uri.EscapeDataString(login) + "&token=" + rdsToken).ToString();

		using var httpClient = new HttpClient();
		httpClient.Timeout = TimeSpan.FromSeconds(10);

		var authResponse = await httpClient.GetAsync(authFormUrl);
		authResponse.EnsureSuccessStatusCode();
		// The trimmed response body is used directly as the .ASPXAUTH cookie value for every later
		// request.
		string authCookie = (await authResponse.Content.ReadAsStringAsync())?.Trim()!;

		if (string.IsNullOrEmpty(authCookie))
		{
			Log.WriteWarning("RdsFeedService: RDS Web Access auth returned empty cookie");
			return result;
		}

		string feedUrl = feedBaseUrl.TrimEnd('/') + "/webfeed.aspx";
		string xml = (await GetStringWithAuthCookieAsync(feedUrl, authCookie, feedUri.Host))!;

		if (string.IsNullOrEmpty(xml))
		{
			Log.WriteWarning("RdsFeedService: feed XML was empty");
			return result;
		}

		Log.WriteInfo($"RdsFeedService: downloaded feed XML ({xml.Length} chars)");

		var resources = RemoteAppHelper.GetConnectionResourceInfo(xml);
		Log.WriteInfo($"RdsFeedService: found {resources.Count} apps in feed");

		var apps = new List<UserRemoteApp>();
		foreach (var resource in resources)
		{
			// A failure for one app, such as a non-success .rdp response, only drops that app; the
			// loop continues with the next resource.
			try
			{
				// AppUrl and ImageFilePath are joined to the feed's scheme, host and port.
				string rdpUrl = feedUri.GetLeftPart(UriPartial.Authority) + resource.AppUrl;
				string? rdpContent = (await GetStringWithAuthCookieAsync(rdpUrl, authCookie, feedUri.Host))!;

				if (string.IsNullOrEmpty(rdpContent))
				{
					Log.WriteWarning($"RdsFeedService: empty .rdp for '{resource.Title}', skipping");
					continue;
				}

				string? iconBase64 = null;
				string? iconHash = null;

				if (!string.IsNullOrEmpty(resource.ImageFilePath))
				{
					string iconUrl = feedUri.GetLeftPart(UriPartial.Authority) + resource.ImageFilePath;

					var cached = TryGetCachedIcon(cache, iconUrl);
					if (cached != null)
					{
						iconBase64 = cached.Base64;
						iconHash = cached.Hash;
					}
					else
					{
						try
						{
							// A failed icon download is caught separately, so the app is still
							// added with a null icon and hash. Nothing is cached for it, so the
							// next fetch tries again.
							byte[]? iconBytes = await GetBytesWithAuthCookieAsync(iconUrl, authCookie, feedUri.Host);
							if (iconBytes != null && iconBytes.Length > 0)
							{
								iconBase64 = Convert.ToBase64String(iconBytes);
								iconHash = ComputeSha256Hex(iconBytes);
								CacheIcon(cache, iconUrl, iconBase64, iconHash);
							}
						}
						catch (Exception ex)
						{
							Log.WriteWarning($"RdsFeedService: icon download failed for '{resource.Title}': {ex.Message}");
						}
					}
				}

				apps.Add(new UserRemoteApp
				{
					DisplayName = resource.Title,
					RdpFileContent = rdpContent,
					RdpHash = ComputeSha256Hex(rdpContent),
					IconContentsBase64 = iconBase64,
					IconHash = iconHash
				});
			}
			catch (Exception ex)
			{
				Log.WriteWarning($"RdsFeedService: failed to process '{resource.Title}': {ex.Message}");
			}
		}

		result.Apps = apps;
		Log.WriteInfo($"RdsFeedService: returning {apps.Count} apps to agent");
		return result;
	}

	/// <summary>
	/// With no hashes from the agent, the cached object itself is returned. Otherwise each app is
	/// copied, so blanking fields never alters the cached result.
	/// </summary>
	private static UserRemoteAppsResult ApplyHashComparison(
		UserRemoteAppsResult fullResult,
		GetUserRemoteAppsRequest? agentHashes)
	{
		if (agentHashes?.IconHashes == null && agentHashes?.RdpHashes == null)
		{
			return fullResult;
		}

		var trimmed = new UserRemoteAppsResult();
		foreach (var app in fullResult.Apps)
		{
			var trimmedApp = new UserRemoteApp
			{
				DisplayName = app.DisplayName,
				RdpFileContent = app.RdpFileContent,
				RdpHash = app.RdpHash,
				IconContentsBase64 = app.IconContentsBase64,
				IconHash = app.IconHash
			};

			// Agent hashes are looked up by display name, so two apps with the same title compare
			// against the same entry. Our hashes are lowercase hex, and the case-insensitive
			// comparison also accepts uppercase from the agent.
			if (agentHashes.RdpHashes != null
				&& app.RdpHash != null
				&& agentHashes.RdpHashes.TryGetValue(app.DisplayName, out var agentRdpHash)
				&& string.Equals(agentRdpHash, app.RdpHash, StringComparison.OrdinalIgnoreCase))
			{
				// A match means the agent already has this .rdp file. The entry is kept with its
				// hash but without content.
				trimmedApp.RdpFileContent = null;
			}

			if (agentHashes.IconHashes != null
				&& app.IconHash != null
				&& agentHashes.IconHashes.TryGetValue(app.DisplayName, out var agentIconHash)
				&& string.Equals(agentIconHash, app.IconHash, StringComparison.OrdinalIgnoreCase))
			{
				trimmedApp.IconContentsBase64 = null;
			}

			trimmed.Apps.Add(trimmedApp);
		}

		return trimmed;
	}

	private static UserRemoteAppsResult? TryGetCachedResult(IDistributedCache cache, string login)
	{
		try
		{
			// Keys are "RdsFeed:" plus the raw login. A cache or JSON error is logged and treated
			// as a miss.
			string? json = cache.GetString("RdsFeed:" + login);

			if (json != null)
			{
				return JsonSerializer.Deserialize<UserRemoteAppsResult>(json);
			}
		}
		catch (Exception ex)
		{
			Log.WriteWarning($"RdsFeedService: per-user cache read failed: {ex.Message}");
		}

		return null;
	}

	private static void CacheResult(IDistributedCache cache, string login, UserRemoteAppsResult result)
	{
		try
		{
			string json = JsonSerializer.Serialize(result);
			cache.SetString("RdsFeed:" + login, json, new DistributedCacheEntryOptions
			{
				AbsoluteExpirationRelativeToNow = PerUserCacheTtl
			});
		}
		catch (Exception ex)
		{
			Log.WriteWarning($"RdsFeedService: per-user cache write failed: {ex.Message}");
		}
	}

	/// <summary>
	/// This is the JSON shape stored under "RdsIcon:" keys. It pairs the Base64 image with the
	/// SHA-256 hex of the raw bytes.
	/// </summary>
	private class CachedIcon
	{
		public string Base64 { get; set; } = "";
		public string Hash { get; set; } = "";
	}

	private static CachedIcon? TryGetCachedIcon(IDistributedCache cache, string iconUrl)
	{
		try
		{
			string? json = cache.GetString("RdsIcon:" + iconUrl);

			if (json != null)
			{
				return JsonSerializer.Deserialize<CachedIcon>(json);
			}
		}
		catch (Exception ex)
		{
			Log.WriteWarning($"RdsFeedService: icon cache read failed: {ex.Message}");
		}

		return null;
	}

	private static void CacheIcon(IDistributedCache cache, string iconUrl, string base64, string hash)
	{
		try
		{
			var entry = new CachedIcon { Base64 = base64, Hash = hash };
			string json = JsonSerializer.Serialize(entry);
			cache.SetString("RdsIcon:" + iconUrl, json, new DistributedCacheEntryOptions
			{
				AbsoluteExpirationRelativeToNow = IconCacheTtl
			});
		}
		catch (Exception ex)
		{
			Log.WriteWarning($"RdsFeedService: icon cache write failed: {ex.Message}");
		}
	}

	/// <summary>
	/// The result is 64 lowercase hex characters, two per byte of the 32-byte digest.
	/// </summary>
	private static string ComputeSha256Hex(byte[] data)
	{
		using var sha = SHA256.Create();
		byte[] hash = sha.ComputeHash(data);
		var sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Text is hashed as UTF-8, so the .rdp hash depends on the exact trimmed string that was
	/// downloaded.
	/// </summary>
	private static string ComputeSha256Hex(string text)
	{
		return ComputeSha256Hex(Encoding.UTF8.GetBytes(text));
	}

	private static string ComputeSha1Base64(string input)
	{
		byte[] inputBytes = Encoding.UTF8.GetBytes(input);
        #pragma warning disable SYSLIB0021 // Type or member is obsolete
        using var sha1 = SHA1.Create();
        #pragma warning restore SYSLIB0021
		byte[] hashBytes = sha1.ComputeHash(inputBytes);
		return Convert.ToBase64String(hashBytes);
	}

	/// <summary>
	/// Each call creates its own handler and client, carrying the auth cookie and a 10-second
	/// timeout. A non-success status throws, and the body is returned trimmed.
	/// </summary>
	private static async Task<string?> GetStringWithAuthCookieAsync(string url, string authCookie, string host)
	{
		using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler
		{
			CookieContainer = BuildCookieContainer(authCookie, host)
		});
		using var httpClient = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
		var response = await httpClient.GetAsync(url);
		response.EnsureSuccessStatusCode();
		string content = (await response.Content.ReadAsStringAsync())?.Trim()!;
		return content;
	}

	private static async Task<byte[]?> GetBytesWithAuthCookieAsync(string url, string authCookie, string host)
	{
		using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler
		{
			CookieContainer = BuildCookieContainer(authCookie, host)
		});
		using var httpClient = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
		var response = await httpClient.GetAsync(url);
		response.EnsureSuccessStatusCode();
		byte[]? content = await response.Content.ReadAsByteArrayAsync();
		return content;
	}

	private static CookieContainer BuildCookieContainer(string authCookie, string host)
	{
		var container = new CookieContainer();
		// The cookie domain is the host name without the port, and the path "/" sends it with
		// every path on that host.
		container.Add(new Cookie
		{
			Name = ".ASPXAUTH",
			Value = authCookie,
			Path = "/",
			Domain = host
		});
		return container;
	}
}
