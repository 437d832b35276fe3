using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Microsoft 365 is set up when the organization has a tenant and an application, and has a
/// subscription when an Azure plan is set; a domain is usable in it once its type is known and it is verified.
/// </summary>
public class MosHelperTests
{
	[Fact]
	public void Setup_needs_tenant_and_application_and_a_domain_needs_a_known_type_and_verification()
	{
		var fakes = new OrganizationServiceFakes().On("GetOrganizationO365Settings", new OrganizationO365Settings
		{
			TenantId = Guid.NewGuid(), TenantApplicationClientId = "app", OrganizationAzureSettings = new OrganizationAzureSettings { AzurePlanId = "plan" }
		});
		Assert.True(fakes.Provider.IsO365SettingsSetUp(1, out var subscribed));
		Assert.True(subscribed);

		// No application: not set up; no Azure settings: no subscription.
		fakes.On("GetOrganizationO365Settings", new OrganizationO365Settings { TenantId = Guid.NewGuid() });
		Assert.False(fakes.Provider.IsO365SettingsSetUp(1, out subscribed));
		Assert.False(subscribed);

		// An unknown type and an unverified domain give their own codes.
		fakes.On("GetOrganizationDomain", new OrganizationDomainName { MosDomainType = MosDomainTypes.Unknown, MosIsVerified = true });
		Assert.Equal(-3110, fakes.Provider.IsO365Domain(1, 2));
		fakes.On("GetOrganizationDomain", new OrganizationDomainName { MosDomainType = MosDomainTypes.Managed, MosIsVerified = false });
		Assert.Equal(-3111, fakes.Provider.IsO365Domain(1, 2));
		fakes.On("GetOrganizationDomain", new OrganizationDomainName { MosDomainType = MosDomainTypes.Managed, MosIsVerified = true });
		Assert.Equal(0, fakes.Provider.IsO365Domain(1, 2));
	}
}
