using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Space quotas: a boolean quota (type 1) is on at 1, a numeric one when it allows any amount or is
/// unlimited (-1); a missing quota is never granted.
/// </summary>
public class PackageContextHelperTests
{
	[Fact]
	public void Boolean_and_numeric_quotas_are_granted_by_their_own_values()
	{
		var context = new PackageContext
		{
			Quotas = new Dictionary<string, QuotaValueInfo>
			{
				["bool.on"] = new() { QuotaTypeId = 1, QuotaAllocatedValue = 1 },
				["bool.off"] = new() { QuotaTypeId = 1, QuotaAllocatedValue = 0 },
				["bool.odd"] = new() { QuotaTypeId = 1, QuotaAllocatedValue = -1 },
				["num.some"] = new() { QuotaTypeId = 2, QuotaAllocatedValue = 5 },
				["num.unlimited"] = new() { QuotaTypeId = 2, QuotaAllocatedValue = -1, QuotaExhausted = true },
				["num.none"] = new() { QuotaTypeId = 2, QuotaAllocatedValue = 0 },
			},
			Groups = new Dictionary<string, HostingPlanGroupInfo> { ["Exchange"] = new() },
		};

		// CheckQuota: by the quota's type.
		Assert.True(context.CheckQuota("bool.on"));
		Assert.False(context.CheckQuota("bool.off"));
		Assert.False(context.CheckQuota("bool.odd"));
		Assert.True(context.CheckQuota("num.some"));
		Assert.True(context.CheckQuota("num.unlimited"));
		Assert.False(context.CheckQuota("num.none"));
		Assert.False(context.CheckQuota("missing"));

		// HasQuota: any non-zero allocation; IsQuotaEnabled: present and not exhausted.
		Assert.True(context.HasQuota("bool.odd"));
		Assert.False(context.HasQuota("num.none"));
		Assert.False(context.IsQuotaEnabled("num.unlimited"));
		Assert.True(context.IsQuotaEnabled("num.none"));
		Assert.True(context.HasGroup("Exchange"));
		Assert.False(context.HasGroup("Mail"));
	}
}
