using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Resolves the public base URL of the Web Portal for outgoing links.
///
/// The configured value is the <c>PortalUrl</c> entry of the persisted
/// <c>AccountSettings</c> block.
/// <para>
/// Where that entry is empty the Request-derived origin is used. The value is cached
/// briefly rather than fetched per request.
/// </para>
/// </summary>
internal sealed class PortalAddressService(IProxyProvider proxies, IMemoryCache cache)
{
	private const string CacheKey = "PortalAddressService.PortalUrl";

	// Short enough that an edit to the setting takes effect without a restart,
	// long enough not to hit the database on every request.
	private static readonly TimeSpan CacheConfigured = TimeSpan.FromMinutes(5);

	// Much shorter when nothing is configured, so a newly saved setting
	// takes effect quickly.
	private static readonly TimeSpan CacheUnavailable = TimeSpan.FromSeconds(30);

	internal async Task<string> GetPublicBaseUrlAsync(HttpRequest request)
	{
		var configured = await GetConfiguredPortalUrlAsync();

		return string.IsNullOrWhiteSpace(configured)
			? $"{request.Scheme}://{request.Host}"
			: configured;
	}

	internal async Task<string> GetConfiguredBaseUrlOrEmptyAsync()
	{
		var configured = await GetConfiguredPortalUrlAsync();

		return configured ?? string.Empty;
	}

	private async Task<string> GetConfiguredPortalUrlAsync()
	{
		if (cache.TryGetValue(CacheKey, out string cached))
		{
			return cached;
		}

		string value = null;

		try
		{
			var settings = await proxies.System.GetSystemSettingsAsync("AccountSettings");
			value = settings?["PortalUrl"]?.Trim().TrimEnd('/');
		}
		catch (Exception)
		{
			// A failure here is not a reason to refuse to build the link: the caller
			// falls back to the Request-derived origin.
		}

		// An unresolved value is cached too, but for far less time.
		cache.Set(
			CacheKey,
			value,
			string.IsNullOrWhiteSpace(value) ? CacheUnavailable : CacheConfigured);

		return value;
	}
}

internal static class PortalAddress
{
	/// <summary>
	/// Public base URL of the portal, for building emailed links. See
	/// <see cref="PortalAddressService"/>.
	/// </summary>
	internal static Task<string> PublicBaseUrlAsync(this HttpRequest request) =>
		request.HttpContext.RequestServices
			.GetRequiredService<PortalAddressService>()
			.GetPublicBaseUrlAsync(request);

	/// <summary>
	/// Public base URL, for controllers.
	/// </summary>
	internal static Task<string> PublicBaseUrlAsync(this ControllerBase controller) =>
		controller.Request.PublicBaseUrlAsync();

	/// <summary>
	/// The configured portal address, or empty when none is set. Deliberately without
	/// a request-derived fallback.
	/// </summary>
	internal static Task<string> ConfiguredBaseUrlAsync(this HttpRequest request) =>
		request.HttpContext.RequestServices
			.GetRequiredService<PortalAddressService>()
			.GetConfiguredBaseUrlOrEmptyAsync();
}
