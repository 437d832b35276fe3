/*
 * Loads a hosting package's context through the proxy, fills its name-keyed group and quota
 * dictionaries from the returned arrays, and adds combined MsSQL and MySQL database quotas.
 * Package contexts, organization statistics and quota usage are cached in the request's
 * HttpContext.Items. Repeated lookups within one request therefore share a single proxy call.
 * Cache keys combine the method's arguments, and nothing is cached when there is no HttpContext.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services;

public class PackageContextService(IProxyProvider proxyProvider, IHttpContextAccessor httpContextAccessor) : IScopedService
{
    /// <summary>
    /// A null result from the proxy is replaced by a context with empty arrays before the SQL
    /// totals are added.
    /// </summary>
    private async Task<PackageContext> GetPackageContext(int packageId, bool excludeMSOQuotas = false)
    {
        var packageContext = await proxyProvider.Packages.GetPackageContextAsync(packageId, excludeMSOQuotas);
        
        if (packageContext != null)
        {
            foreach (var groups in packageContext.GroupsArray)
            {
                // TryAdd keeps the first entry when two share a name, rather than throwing.
                packageContext.Groups.TryAdd(groups.GroupName, groups);
            }

            foreach (var quota in packageContext.QuotasArray)
            {
                packageContext.Quotas.TryAdd(quota.QuotaName, quota);
            }
        }
        else
        {
            packageContext = new PackageContext { GroupsArray = [], QuotasArray = [] };
        }

        AddSqlServersQuotas("MsSQL", packageContext);
        AddSqlServersQuotas("MySQL", packageContext);

        return packageContext;
    }

    /// <summary>
    /// Adds "&lt;type&gt;.Databases" as the total of every quota whose name starts with the type
    /// and ends with ".Databases", such as "MsSQL2019.Databases"; nothing happens when that name
    /// already exists.
    /// </summary>
    private static void AddSqlServersQuotas(string databaseType, PackageContext cntx)
    {
        var serversQuotaName = databaseType + ".Databases";
        if (cntx.Quotas.ContainsKey(serversQuotaName)) return;

        var allocated = 0;
        var used = 0;
        var description = "";
        
        // ReSharper disable once GrammarMistakeInComment
        //collect resources
        foreach (var quotaName in cntx.Quotas.Keys.Where(quotaName =>
                     quotaName.StartsWith(databaseType, StringComparison.OrdinalIgnoreCase) &&
                     quotaName.EndsWith(".Databases", StringComparison.OrdinalIgnoreCase)))
        {
            // Quotas allocated zero are skipped entirely, so their used values are not counted
            // either.
            if (cntx.Quotas[quotaName].QuotaAllocatedValue == 0)
            {
                continue;
            }

            // -1 absorbs the total: allocations 5, 0 and 3 total 8, but 5, -1 and 3 total -1, and
            // once the total is -1 it stays -1.
            allocated = cntx.Quotas[quotaName].QuotaAllocatedValue == -1 || allocated == -1
                ? -1
                : allocated + cntx.Quotas[quotaName].QuotaAllocatedValue;
            used += cntx.Quotas[quotaName].QuotaUsedValue;
            description = cntx.Quotas[quotaName].QuotaDescription; //any name will suffice
        }

        var quotaDatabases = new QuotaValueInfo
        {
            QuotaName = serversQuotaName,
            QuotaAllocatedValue = allocated,
            QuotaUsedValue = used,
            QuotaDescription = description,
            QuotaTypeId = 2
        };
        // Cannot meet a duplicate key, because the method returned early when the name was
        // present.
        cntx.Quotas.Add(quotaDatabases.QuotaName, quotaDatabases);

        // The array is checked separately because it may already hold the name, and the quota is
        // appended only when it is absent.
        if (Array.TrueForAll(cntx.QuotasArray,
                x => x.QuotaName != quotaDatabases.QuotaName))
        {
            var quotas = cntx.QuotasArray.ToList();
            quotas.Add(quotaDatabases);
            cntx.QuotasArray = quotas.ToArray();
        }
    }

    public async Task CreateCachedPackageContext(int packageId, bool excludeMSOQuotas)
    {
        if (packageId <= 0) return;
        // The flag is appended as text, e.g. package 42 without MSO quotas gives
        // "GetPackageContext_42False".
        var key = "GetPackageContext_" + packageId + excludeMSOQuotas;
        var cached = Item(key) as PackageContext;

        if (cached == null)
        {
            var res = await GetPackageContext(packageId, excludeMSOQuotas);
            cached = res;
            SetItem(key, cached);
        }
    }

    public async Task<PackageContext> GetCachedPackageContext(int packageId)
    {
        return await GetCachedPackageContext(packageId, false);
    }
    
    public async Task<PackageContext> GetCachedPackageContext(int packageId, bool excludeMSOQuotas)
    {
        await CreateCachedPackageContext(packageId, excludeMSOQuotas);
        var key = "GetPackageContext_" + packageId + excludeMSOQuotas;
        // A non-positive id is never loaded or cached, so it ends here with a fresh
        // PackageContext, as does a request with no HttpContext.
        return Item(key) as PackageContext ?? new PackageContext();
    }

    public async Task<OrganizationStatistics> GetCachedOrgStatistics(int orgId)
    {
        var key = "CachedOrgStatistics" + orgId;
        var cached = Item(key) as OrganizationStatistics;
        if (cached == null)
        {
            var res = await proxyProvider.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgId);
            cached = res;
            SetItem(key, cached);
        }

        return cached;
    }

    /// <summary>
    /// Uncached; each call goes through the proxy.
    /// </summary>
    public async Task<int> GetPackageQuotaUsage(int packageId, int quotaId)
    {
        var val = await proxyProvider.Packages.GetPackageQuotaUsageAsync(packageId, quotaId);
        return val;
    }

    public async Task<int> GetCachedPackageQuotaUsage(int packageId, int quotaId)
    {
        var key = $"GetPackageQuotaUsage_{packageId}_{quotaId}";
        // A stored boxed int unboxes to int?, and a null value means nothing is cached yet, which
        // triggers a fetch.
        var cached = Item(key) as int?;
        if (cached == null)
        {
            var res = await GetPackageQuotaUsage(packageId, quotaId);
            cached = res;
            SetItem(key, cached);
        }

        return cached.Value;
    }

    // Callers run these side by side (Task.WhenAll) and the es* client completes each on its own
    // thread, while the request's Items is a plain dictionary: each read and write holds its lock.
    private object? Item(string key)
    {
        // With no HttpContext, reads return null and writes are dropped, so every call fetches
        // afresh.
        var items = httpContextAccessor.HttpContext?.Items;
        if (items == null) return null;
        lock (items) return items[key];
    }

    private void SetItem(string key, object? value)
    {
        var items = httpContextAccessor.HttpContext?.Items;
        if (items == null) return;
        lock (items) items[key] = value;
    }
}
