using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A space's organizations: the domains offered for a new one are the space's own domains, not
/// pointers, that no organization of the space holds in any case; a new organization is created
/// with its name and domain trimmed and in lower case, and its password settings saved once it exists.
/// </summary>
public class HostedOrganizationsControllerTests
{
	[Fact]
	public async Task Free_domains_skip_pointers_and_taken_names_and_a_new_organization_is_created_trimmed_in_lower_case()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetMyDomains", new List<DomainInfo>
			{
				new() { DomainName = "Contoso.com" }, new() { DomainName = "Fabrikam.com" },
				new() { DomainName = "alias.com", IsDomainPointer = true }, new() { DomainName = "Tailspin.com" },
			})
			.On("GetOrganizations", new List<Organization> { new() { Id = 1 }, new() { Id = 2 } })
			.On("CreateOrganization", 41);
		fakes.Table["GetOrganizationDomains"] = args => (int)args[0] == 1
			? new List<OrganizationDomainName> { new() { DomainName = "contoso.COM" } }
			: new List<OrganizationDomainName> { new() { DomainName = "tailspin.com" } };
		var controller = new HostedOrganizationsController(fakes.Provider, null!, null!);

		Assert.Equal(["fabrikam.com"], await controller.GetDomains(7));

		Assert.Equal(41, await controller.CreateOrganization(7, new OrganizationCreateUi { OrganizationId = "org1", Name = " Contoso Ltd ", DomainName = " Contoso.COM ", OrganizationServiceLevelId = 2 }));
		Assert.Equal(new object?[] { 7, "org1", "contoso ltd", "contoso.com", 2 }, fakes.ArgsOf("CreateOrganization"));
		Assert.Equal(new object[] { 41 }, fakes.ArgsOf("GetOrganizationPasswordSettings"));

		// An error code from the creation: refused, no settings saved.
		fakes.Calls.Clear();
		fakes.On("CreateOrganization", -2700);
		await Assert.ThrowsAsync<ApiException>(() => controller.CreateOrganization(7, new OrganizationCreateUi { Name = "x", DomainName = "x.com" }));
		Assert.DoesNotContain(fakes.Calls, c => c.Name.Contains("PasswordSettings"));
	}
}
