using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Exchange Online recipient picker: "mailboxes only" overrides every other kind and sorts by
/// name; one group lookup serves both security group kinds, each kept only when asked for.
/// </summary>
public class EOAccountsServiceTests
{
	[Fact]
	public async Task Mailboxes_only_overrides_the_other_kinds_and_each_security_group_kind_is_kept_only_when_asked_for()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetExchangeOnlineMailboxesFromGraph", new ExchangeOnlineMailboxTableItem[]
			{
				new() { DisplayName = "zoe", UserPrincipalName = "zoe@contoso.test" },
				new() { DisplayName = "Adam", ExternalDirectoryObjectId = "id-adam", UserPrincipalName = "adam@contoso.test" },
			})
			.On("GetOrganizationSecurityGroupsPaged", new ExchangeAccountsPaged
			{
				PageItems =
				[
					new ExchangeAccount { AccountName = "Staff", AccountType = ExchangeAccountType.SecurityGroup },
					new ExchangeAccount { AccountName = "Domain Users", AccountType = ExchangeAccountType.DefaultSecurityGroup },
				],
			});
		var service = new EOAccountsService(fakes.Provider);

		// Mailboxes only: sorted by name ignoring case, the id falls back to the UPN, guests are not looked up.
		var mailboxes = await service.GetAccounts(3, new EOAccountOptions { MailboxesOnly = true, GuestUsers = true });
		Assert.Equal(["id-adam", "zoe@contoso.test"], mailboxes.Select(m => m.Id));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetGuestUsers");

		// Default security groups asked for alone: the ordinary ones are dropped.
		Assert.Equal(["Domain Users"], (await service.GetAccounts(3, new EOAccountOptions { DefaultSecurityGroups = true })).Select(a => a.Id));
		Assert.Equal(["Staff"], (await service.GetAccounts(3, new EOAccountOptions { SecurityGroups = true })).Select(a => a.Id));
	}
}
