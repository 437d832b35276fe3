/*
 * Answers whether an organization's hosting package allocates the "RDS.Users" quota. It looks up
 * the organization's package, then the package's quotas, and keeps the yes/no answer in memory for
 * 10 minutes per organization. Both answers are cached, so a quota change can take up to 10
 * minutes to show.
 */
using TalleRex.Core.WebDavPortal.Server.Common;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Services;

public class RemoteAppsQuotaService : IScopedService
{
	private readonly IProxyProvider _proxies;
	private readonly IMemoryCache _cache;
	private static readonly TimeSpan CacheTtl = TimeSpan.FromMinutes(10);

	public RemoteAppsQuotaService(IProxyProvider proxies, IMemoryCache cache)
	{
		_proxies = proxies;
		_cache = cache;
	}

	public async Task<bool> HasRemoteAppsQuotaAsync(int orgItemId)
	{
		// Non-positive IDs return false at once and are never cached.
		if (orgItemId <= 0)
		{
			return false;
		}

		string cacheKey = $"RemoteAppsQuota_{orgItemId}";

		if (_cache.TryGetValue(cacheKey, out bool cached))
		{
			return cached;
		}

		var org = await _proxies.Organizations.GetOrganizationAsync(orgItemId);
		int packageId = org?.PackageId ?? 0;
		bool enabled = false;

		if (packageId > 0)
		{
			var context = await _proxies.Packages.GetPackageContextAsync(packageId, false);
			var quota = context?.QuotasArray?.FirstOrDefault(
				q => string.Equals(q.QuotaName, "RDS.Users", StringComparison.OrdinalIgnoreCase));
			// Any nonzero allocation counts as enabled, so 5 or -1 give true and 0 gives false. A
			// missing organization, package or quota also gives false, and that false is cached.
			enabled = quota != null && quota.QuotaAllocatedValue != 0;
		}

		_cache.Set(cacheKey, enabled, CacheTtl);
		return enabled;
	}
}
