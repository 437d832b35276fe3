/*
 * Extension checks that answer quota and group questions about a PackageContext through its Quotas
 * and Groups dictionaries; each returns false when the key is absent instead of throwing.
 */
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class PackageContextHelper
{
	public static bool HasQuota(this PackageContext context, string quota) => context.Quotas.ContainsKey(quota) && context.Quotas[quota].QuotaAllocatedValue != 0;
	public static bool HasGroup(this PackageContext context, string group) => context.Groups.ContainsKey(group);
	/// <summary>
	/// For QuotaTypeId 1 only an allocation of exactly 1 passes; any other type passes when
	/// allocated above zero or exactly -1, so 0 or -2 fail.
	/// </summary>
	public static bool CheckQuota(this PackageContext context, string key) => context.Quotas.ContainsKey(key)
																			&& ((context.Quotas[key].QuotaAllocatedValue == 1 && context.Quotas[key].QuotaTypeId == 1)
																			|| (context.Quotas[key].QuotaTypeId != 1 && (context.Quotas[key].QuotaAllocatedValue > 0 || context.Quotas[key].QuotaAllocatedValue == -1)));
    public static bool IsQuotaEnabled(this PackageContext context, string quotaName) => context.Quotas.ContainsKey(quotaName) && !context.Quotas[quotaName].QuotaExhausted;
}
