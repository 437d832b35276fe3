using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The domain selector: asked for Microsoft 365 domains only, it keeps the verified domains whose
/// Microsoft type is other than None; otherwise it lists every domain of the organization.
/// </summary>
public class DomainSelectorControllerTests
{
	[Fact]
	public async Task Only_verified_domains_of_a_microsoft_type_are_kept_when_asked_for_microsoft_domains()
	{
		var fakes = new OrganizationServiceFakes().On("GetOrganizationDomains", new List<OrganizationDomainName>
		{
			new() { DomainName = "a.test", MosDomainType = MosDomainTypes.Managed, MosIsVerified = true },
			new() { DomainName = "b.test", MosDomainType = MosDomainTypes.None, MosIsVerified = true },
			new() { DomainName = "c.test", MosDomainType = MosDomainTypes.Federated, MosIsVerified = false },
			new() { DomainName = "d.test", MosDomainType = MosDomainTypes.Authoritative, MosIsVerified = true },
		});
		var controller = new DomainSelectorController(fakes.Provider, null!);

		// The filter: a type of None, or a domain not yet verified, is left out; the Microsoft types keep their names.
		var domains = await controller.GetOrganizationDomains(3, showOnlyMosDomains: true);
		Assert.Equal(["a.test", "d.test"], domains.Select(d => d.DomainName));
		Assert.Equal([MosDomainTypesUi.Managed, MosDomainTypesUi.Authoritative], domains.Select(d => d.MosDomainType!.Value));

		// No filter: all four.
		Assert.Equal(4, (await controller.GetOrganizationDomains(3, showOnlyMosDomains: false)).Length);
	}
}
