using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using ExchangeAccount = TalleRex.Providers.Base.HostedSolution.ExchangeAccount;
using ProviderAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A distribution list's "member of": the groups now held are diffed by name against the submitted
/// ones, distribution lists and security groups each go through their own call, and the first
/// failed security group is reported only after every addition was tried.
/// </summary>
public class ExchangeDistributionListServiceTests
{
	[Fact]
	public async Task Member_of_changes_are_diffed_by_name_routed_by_type_and_the_first_group_error_is_thrown_last()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = [new QuotaValueInfo { QuotaName = "HostedSolution.SecurityGroups", QuotaAllocatedValue = 1, QuotaTypeId = 1 }],
			})
			.On("GetDistributionListsByMember", new[] { new ExchangeAccount { AccountName = "sales", AccountType = ProviderAccountType.DistributionList } })
			.On("GetSecurityGroupsByMemberFast", new[] { new ExchangeAccount { AccountName = "staff", AccountType = ProviderAccountType.SecurityGroup } });
		fakes.Table["AddObjectToSecurityGroup"] = args => (string)args[2] == "admins" ? -10 : -20;
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		var service = new ExchangeDistributionListService(fakes.Provider, null!, packages);

		var error = await Assert.ThrowsAsync<ApiException>(() => service.UpdateDistributionListMemberOf(9, 7, 1, new DistributionListMemberOfUi
		{
			Groups =
			[
				new ExchangeAccountUi { AccountName = "staff", AccountType = ExchangeAccountType.SecurityGroup },
				new ExchangeAccountUi { AccountName = "support", AccountType = ExchangeAccountType.DistributionList },
				new ExchangeAccountUi { AccountName = "admins", AccountType = ExchangeAccountType.SecurityGroup },
				new ExchangeAccountUi { AccountName = "ops", AccountType = ExchangeAccountType.SecurityGroup },
			],
		}));

		// "sales" left, "staff" kept untouched, "support" joined as a list, both groups tried.
		Assert.Equal("sales", fakes.ArgsOf("DeleteDistributionListMember")[1]);
		Assert.Equal("support", fakes.ArgsOf("AddDistributionListMember")[1]);
		Assert.Equal(["admins", "ops"], fakes.Calls.Where(c => c.Name == "AddObjectToSecurityGroup").Select(c => (string)c.Args[2]));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "DeleteObjectFromSecurityGroup");
		Assert.Equal(-10, Assert.Single(error.Errors).Code);
	}

	[Fact]
	public async Task A_saved_journaling_rule_that_exchange_no_longer_holds_still_opens_the_list()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = [new QuotaValueInfo { QuotaName = "Exchange2013.JournalingRulesUsers", QuotaAllocatedValue = 1, QuotaTypeId = 1 }],
			})
			.On("GetDistributionListGeneralSettings", new TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList { DisplayName = "Sales", JournalingRuleId = 5 })
			.On("GetExchangeAccountJournalingRuleId", 5);
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });

		// No rule is answered for the list's address.
		var model = await new ExchangeDistributionListService(fakes.Provider, null!, packages).GetDistributionListEditGeneralSettings(7, 9, 1);

		Assert.Equal(("Sales", 5), (model.DisplayName, model.JournalingRuleId));
	}
}
