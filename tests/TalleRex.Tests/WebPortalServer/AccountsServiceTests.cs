using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's accounts for a picker: the chosen kinds become the searched account types, the
/// Office 365 filter keeps linked accounts only, online groups are appended, and a failed online
/// lookup is logged without losing what was found.
/// </summary>
public class AccountsServiceTests
{
	[Fact]
	public async Task Chosen_kinds_pick_the_account_types_and_online_groups_are_appended_while_a_failed_lookup_is_logged()
	{
		var fakes = new OrganizationServiceFakes()
			.On("SearchAccountsByTypes", new List<ExchangeAccount>
			{
				new() { AccountName = "ann", IsO365Account = true, AzureObjectId = "a1" },
				new() { AccountName = "bob", IsO365Account = true },
				new() { AccountName = "eve" },
			})
			.On("GetExchangeOnlineDistributionGroups", new ExchangeOnlineDistributionGroupsPaged
			{
				Items = [new ExchangeOnlineDistributionGroupTableItem { Name = "sales", DisplayName = "Sales", EmailAddress = "sales@contoso.test" }],
			});
		fakes.Table["GetGuestUsers"] = _ => throw new InvalidOperationException("Graph is down");
		var options = new ExchangeAccountOptions { Users = true, DistributionLists = true, O365AccountsOnly = true, OnlineDistributionLists = true, GuestUsers = true };

		var accounts = await new AccountsService(fakes.Provider, null).GetAccounts(3, options);

		// Users stand for both user types; the Office 365 filter leaves the linked account only.
		Assert.Equal([ExchangeAccountType.User, ExchangeAccountType.OCSUser, ExchangeAccountType.DistributionList], (ExchangeAccountType[])fakes.ArgsOf("SearchAccountsByTypes")[1]);
		Assert.Equal(["ann", "sales"], accounts.Select(a => a.AccountName));
		Assert.Equal((ExchangeAccountType.OnlineDistributionList, "sales@contoso.test"), (accounts[1].AccountType, accounts[1].PrimaryEmailAddress));

		// The failed guest lookup is written to the audit log.
		Assert.Equal("Graph is down", fakes.ArgsOf("WriteAuditLog")[4]);
	}
}
