using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The accounts that an email signature reaches through groups: each named with its organization
/// user, and left out when the organization has no such user.
/// </summary>
public class OrganizationSignatureServiceTests
{
	[Fact]
	public async Task Group_accounts_are_named_from_the_organization_users_and_unknown_ones_are_left_out()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetEmailSignatureGroupAccounts", new[]
			{
				new EmailSignatureGroupAccount { AccountId = 1, GroupId = 30, GroupName = "Sales" },
				new EmailSignatureGroupAccount { AccountId = 2, GroupId = 30, GroupName = "Sales" },
			})
			.On("GetOrganizationUsersPagedSimple", new OrganizationUsersPaged
			{
				PageUsers =
				[
					new OrganizationUser { AccountId = 1, DisplayName = "Ann", UserPrincipalName = "ann@contoso.test" },
					new OrganizationUser { AccountId = 1, DisplayName = "Ann (copy)" },
					new OrganizationUser { AccountId = 3, DisplayName = "Bob" },
				],
			});
		var service = new OrganizationSignatureService(fakes.Provider);

		var account = Assert.Single(await service.GetEmailSignatureGroupAccounts(5, 8));

		Assert.Equal((1, "Ann", "ann@contoso.test", 30, "Sales"), (account.AccountId, account.DisplayName, account.UserPrincipalName, account.GroupId, account.GroupName));

		// No group accounts: the users are not loaded at all.
		fakes = new OrganizationServiceFakes().On("GetEmailSignatureGroupAccounts", Array.Empty<EmailSignatureGroupAccount>());
		Assert.Empty(await new OrganizationSignatureService(fakes.Provider).GetEmailSignatureGroupAccounts(5, 8));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetOrganizationUsersPagedSimple");
	}
}
