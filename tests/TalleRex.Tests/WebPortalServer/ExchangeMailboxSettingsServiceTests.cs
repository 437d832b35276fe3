using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.EnterpriseServer.Base.Packages;
using ExchangeAccount = TalleRex.Providers.Base.HostedSolution.ExchangeAccount;
using ExchangeMailbox = TalleRex.Providers.Base.HostedSolution.ExchangeMailbox;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A mailbox's mail flow and groups: a mailbox without forwarding reads back with no forwarding
/// account, lists left empty are sent by name as empty lists, and security groups are among its
/// groups only where the package allows security groups.
/// </summary>
public class ExchangeMailboxSettingsServiceTests
{
	private static (ExchangeMailboxSettingsService, OrganizationServiceFakes) Service(params string[] quotas)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
		{
			GroupsArray = [],
			QuotasArray = quotas.Select(q => new QuotaValueInfo { QuotaName = q, QuotaAllocatedValue = 1, QuotaTypeId = 1 }).ToArray(),
		});
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		return (new ExchangeMailboxSettingsService(packages, fakes.Provider), fakes);
	}

	[Fact]
	public async Task Mail_flow_reads_and_writes_without_missing_accounts_and_groups_follow_the_security_group_quota()
	{
		var (service, fakes) = Service();
		fakes.On("GetMailboxMailFlowSettings", new ExchangeMailbox { AcceptAccounts = [new ExchangeAccount { AccountName = "boss" }], RequireSenderAuthentication = true });
		var flow = await service.GetMailboxMailFlowSettings(3, 9);
		Assert.Null(flow.ForwardingAccount);
		Assert.Equal(("boss", true), (Assert.Single(flow.AcceptAccounts).AccountName, flow.RequireSenderAuthentication));

		// Saved with nothing forwarded or listed: an empty name and empty lists, never null.
		await service.UpdateMailboxMailFlowSettings(3, 9, new MailboxMailFlowUi { AcceptAccounts = [new ExchangeAccountUi { AccountName = "boss" }] });
		var args = fakes.ArgsOf("SetMailboxMailFlowSettings");
		Assert.Equal("", args[3]);
		Assert.Equal((string[])[], args[5]);
		Assert.Equal(["boss"], (string[])args[6]);
		Assert.Equal((string[])[], args[7]);

		// Groups: distribution lists always; security groups with the quota only.
		fakes.On("GetDistributionListsByMember", new[] { new ExchangeAccount { AccountName = "sales" } })
			.On("GetSecurityGroupsByMemberFast", new[] { new ExchangeAccount { AccountName = "staff" } });
		var members = await service.GetMailboxMembers(3, 1, 9);
		Assert.Equal((false, "sales"), (members.SecurityGroupsEnabled, Assert.Single(members.Accounts).AccountName));

		(service, var allowed) = Service("HostedSolution.SecurityGroups");
		allowed.On("GetDistributionListsByMember", new[] { new ExchangeAccount { AccountName = "sales" } })
			.On("GetSecurityGroupsByMemberFast", new[] { new ExchangeAccount { AccountName = "staff" } });
		members = await service.GetMailboxMembers(3, 1, 9);
		Assert.True(members.SecurityGroupsEnabled);
		Assert.Equal(["sales", "staff"], members.Accounts.Select(a => a.AccountName));
	}
}
