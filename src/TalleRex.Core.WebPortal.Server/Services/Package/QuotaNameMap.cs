/*
 * Builds a two-way map at type load between QuotaUi values and the string constants on Quotas. It
 * pairs them by name after dropping underscores and upper-casing, so a field Foo_Bar and an enum
 * value FooBar both become FOOBAR. Enum values with no matching field are collected in
 * UnmappedQuotas. ToDbName throws for those values, while ToQuotaUi returns null for unknown or
 * empty database names.
 */
using System.Linq.Expressions;
using System.Reflection;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.Core.WebPortal.Server.Services.Package;

public static class QuotaNameMap
{
    private static readonly Dictionary<QuotaUi, string> ToDbNameMap = new();
    private static readonly Dictionary<string, QuotaUi> ToQuotaUiMap = new();
    public static readonly QuotaUi[] UnmappedQuotas;
    
    static QuotaNameMap()
    {
        // Only public static string fields with a non-empty value count. When two field names
        // normalize alike, the last one GetFields returns wins.
        Dictionary<string, string> libraryQuotasByPropertyName = typeof(Quotas)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(string))
            .Select(f => new
            {
                PropertyName = Normalize(f.Name),
                DatabaseName = f.GetValue(null) as string
            })
            .Where(x => !string.IsNullOrEmpty(x.DatabaseName))
            .GroupBy(x => x.PropertyName)
            .ToDictionary(g => g.Key, g => g.Last().DatabaseName!);
        
        foreach (QuotaUi quota in Enum.GetValues<QuotaUi>())
        {
            if (libraryQuotasByPropertyName.TryGetValue(Normalize(quota.ToString()), out string? dbName))
            {
                ToDbNameMap[quota] = dbName;
                // When several enum values share one database name, this map keeps the last value
                // seen. ToQuotaUis still returns every one of them.
                ToQuotaUiMap[dbName] = quota;
            }
        }
        
        UnmappedQuotas = Enum.GetValues<QuotaUi>()
            .Where(q => !ToDbNameMap.ContainsKey(q))
            .ToArray();
    }
    
    public static string ToDbName(this QuotaUi quota)
    {
        return !ToDbNameMap.TryGetValue(quota, out string? dbName)
            ? throw new InvalidOperationException(
                $"No database quota name resolved for {nameof(QuotaUi)}.{quota}. Check TalleRex.EnterpriseServer.Base.Packages.Quotas for a matching constant.")
            : dbName;
    }
    
    public static QuotaUi? ToQuotaUi(string dbQuotaName)
    {
        return string.IsNullOrEmpty(dbQuotaName) || !ToQuotaUiMap.TryGetValue(dbQuotaName, out QuotaUi quota) ? null : quota;
    }

    /// <summary>Every portal name of a database quota (one thing that pages ask for under several names).</summary>
    public static IEnumerable<QuotaUi> ToQuotaUis(string dbQuotaName) => ToDbNameMap.Where(p => p.Value == dbQuotaName).Select(p => p.Key);

    private static string Normalize(string name) => name.Replace("_", string.Empty).ToUpperInvariant();
}
