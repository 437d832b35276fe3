using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Office 365 domains: one is not removed from the tenant while an Office 365 user still signs in
/// with it, and adding one adds it to the tenant only when it isn't there, then makes it an
/// authenticating domain either way.
/// </summary>
public class OrganizationDomainControllerTests
{
	private static OrganizationServiceFakes Domain(params OrganizationUser[] users) => new OrganizationServiceFakes()
		.On("GetOrganizationDomain", new OrganizationDomainName { DomainName = "contoso.test" })
		.On("GetOrganizationUsersPaged", new OrganizationUsersPaged { PageUsers = users })
		.On("RemoveO365Domain", new ResultObject { IsSuccess = true })
		.On("AddO365Domain", new O365DomainInfoResult { IsSuccess = true })
		.On("ChangeO365DomainType", new ResultObject { IsSuccess = true });

	[Fact]
	public async Task A_domain_in_use_by_an_office_365_user_stays_and_adding_one_always_makes_it_authenticating()
	{
		// An Office 365 user of the domain (in any letter case) blocks its removal.
		var fakes = Domain(new OrganizationUser { IsO365Account = true, UserPrincipalName = "ann@CONTOSO.test" });
		await Assert.ThrowsAsync<ApiException>(() => new OrganizationDomainController(fakes.Provider, null!, null!).RemoveO365Domain(3, 8));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "RemoveO365Domain");

		// A local user of it, or an Office 365 user of another domain, doesn't.
		fakes = Domain(new OrganizationUser { IsO365Account = false, UserPrincipalName = "bob@contoso.test" },
			new OrganizationUser { IsO365Account = true, UserPrincipalName = "cy@fabrikam.test" });
		await new OrganizationDomainController(fakes.Provider, null!, null!).RemoveO365Domain(3, 8);
		Assert.Equal([3, 8], fakes.ArgsOf("RemoveO365Domain"));

		// Not in the tenant yet: added, then made authenticating.
		fakes = Domain();
		await new OrganizationDomainController(fakes.Provider, null!, null!).AddO365Domain(3, 8);
		Assert.Equal(["AddO365Domain", "ChangeO365DomainType"], fakes.Calls.Where(c => c.Name is "AddO365Domain" or "ChangeO365DomainType").Select(c => c.Name));
		Assert.Equal(MosDomainTypes.Authenticating, fakes.ArgsOf("ChangeO365DomainType")[2]);

		// Already there: only its type changes.
		fakes = Domain().On("GetO365Domain", new O365DomainInfo());
		await new OrganizationDomainController(fakes.Provider, null!, null!).AddO365Domain(3, 8);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "AddO365Domain");
		Assert.Single(fakes.Calls, c => c.Name == "ChangeO365DomainType");
	}

	[Fact]
	public async Task An_office_365_user_of_a_domain_that_only_ends_in_the_same_letters_does_not_block_the_removal()
	{
		var fakes = Domain(new OrganizationUser { IsO365Account = true, UserPrincipalName = "dee@notcontoso.test" });
		await new OrganizationDomainController(fakes.Provider, null!, null!).RemoveO365Domain(3, 8);
		Assert.Equal([3, 8], fakes.ArgsOf("RemoveO365Domain"));
	}
}
