using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A new or copied hosting plan is sent with the enabled quota groups and their quotas only, on the
/// server of the reseller's package, and the minimum task interval may not go under the parent's.
/// </summary>
public class PackageServiceTests
{
	private static (PackageService, OrganizationServiceFakes) Service(UserRole role)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", new UserInfo { UserId = 3, Username = "seller", Role = role })
			.On("GetPackage", new PackageInfo { ServerId = 42 })
			.On("AddHostingPlan", 17);
		var user = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(new Claim(ClaimTypes.Name, "seller"), new Claim("peerroleid", "0")) }, fakes.Provider);
		return (new PackageService(fakes.Provider, user), fakes);
	}

	private static DataSetQuotaValueUi Quota(int id, string name, int value, int parent = -1) =>
		new() { QuotaId = id, QuotaName = name, QuotaAllocatedValue = value, ParentQuotaValue = parent };

	private static HostingPlanEditModel Plan(int planId, params DataSetQuotaValueUi[] webQuotas) => new()
	{
		PlanId = planId, ServerId = 1,
		QuotaGroups =
		[
			new DataSetQuotaGroupUi { GroupId = 1, GroupName = "OS", Enabled = true, Quotas = [.. webQuotas] },
			new DataSetQuotaGroupUi { GroupId = 2, GroupName = "Mail", Enabled = false, Quotas = [Quota(20, "Mail.Accounts", 5)] },
		]
	};

	[Fact]
	public async Task A_new_plan_sends_the_enabled_groups_quotas_on_the_package_server_and_a_copy_is_added_again()
	{
		var (service, fakes) = Service(UserRole.Reseller);

		var result = await service.SaveHostingPlan(Plan(0, Quota(10, "OS.Domains", 3), Quota(11, "OS.MinimumTaskInterval", 10, parent: 10)), false, false);

		// The disabled group and its quotas are left out; the reseller's plan takes its package's server.
		var sent = (HostingPlanInfo)fakes.ArgsOf("AddHostingPlan")[0];
		Assert.Equal(17, result.Result);
		Assert.Equal([1], sent.Groups.Select(g => g.GroupId));
		Assert.Equal([10, 11], sent.Quotas.Select(q => q.QuotaId));
		Assert.Equal(42, sent.ServerId);

		// An imported plan, though it has an id, is added as a new one that resellers can't inherit.
		fakes.Calls.Clear();
		var imported = Plan(5);
		imported.InheritableByReseller = true;
		await service.SaveHostingPlan(imported, false, true);
		Assert.False(((HostingPlanInfo)fakes.ArgsOf("AddHostingPlan")[0]).InheritableByReseller);

		// The minimum task interval under the parent's is refused; an error code from the add is raised.
		await Assert.ThrowsAsync<InvalidOperationException>(() => service.SaveHostingPlan(Plan(0, Quota(11, "OS.MinimumTaskInterval", 5, parent: 10)), false, false));
		fakes.On("AddHostingPlan", -700);
		Assert.StartsWith("ADDON_ADD_PLAN", (await Assert.ThrowsAsync<ApiException>(() => service.SaveHostingPlan(Plan(0), true, false))).Message);
	}

	[Fact]
	public async Task A_plan_whose_microsoft_365_quotas_change_starts_the_full_quota_task_of_its_package()
	{
		var (service, fakes) = Service(UserRole.Reseller);
		HostingPlanContext Context(int seats) => new()
		{
			GroupsArray = [new HostingPlanGroupInfo { GroupId = 3, GroupName = "MicrosoftOnlineServices" }],
			QuotasArray = [new QuotaValueInfo { QuotaId = 30, QuotaName = "Mos.O.offer", GroupId = 3, QuotaAllocatedValue = seats }],
		};
		// The plan holds 5 seats until the update saves 10.
		fakes.Table["GetHostingPlanContext"] = _ => Context(fakes.Calls.Any(c => c.Name == "UpdateHostingPlan") ? 10 : 5);
		fakes.On("UpdateHostingPlan", new PackageResult());
		var plan = Plan(5);
		plan.PackageId = 8;

		await service.SaveHostingPlan(plan, false, false);

		Assert.Equal([8], fakes.ArgsOf("StartSetFullQuotaTask"));
	}
}
