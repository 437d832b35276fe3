using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.AzureGdap;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The admin relationships of an organization are those whose customer is the organization's tenant
/// (its id in any case), by name, with the status read from the provider's lower-case text.
/// </summary>
public class DelegatedAdminRelationshipsControllerTests
{
	[Fact]
	public async Task Only_the_tenants_relationships_are_listed_by_name()
	{
		var tenant = Guid.Parse("5c1e7a3b-2d4f-4e8a-9b6c-0d1e2f3a4b5c");
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { TenantId = tenant })
			.On("GetDelegatedAdminRelationshipsForOrgExt", new DelegatedAdminRelationship[]
			{
				new() { Id = "b", DisplayName = "Beta", Status = "active", Customer = new GdapCustomer { TenantId = tenant.ToString().ToUpperInvariant() } },
				new() { Id = "x", DisplayName = "Another", Status = "active", Customer = new GdapCustomer { TenantId = Guid.NewGuid().ToString() } },
				new() { Id = "n", DisplayName = "None", Status = "active" },
				new() { Id = "a", DisplayName = "Alpha", Status = "expired", Customer = new GdapCustomer { TenantId = tenant.ToString() } },
			});

		var relationships = await new DelegatedAdminRelationshipsController(fakes.Provider, null!).GetDelegatedAdminRelationshipsForTenant(40, false, false, false);

		Assert.Equal(["a", "b"], relationships.Select(r => r.Id));
		Assert.Equal([DelegatedAdminRelationshipStatus.Expired, DelegatedAdminRelationshipStatus.Active], relationships.Select(r => r.Status));
	}
}
