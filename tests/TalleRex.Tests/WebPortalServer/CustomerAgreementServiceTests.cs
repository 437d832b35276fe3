using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The customer agreement of a tenant's organization: it may be sent while none is accepted, it counts
/// as accepted only for a tenant that is not external, and an acceptance signed before the policy's
/// minimum signature date is overdue.
/// </summary>
public class CustomerAgreementServiceTests
{
	private static readonly DateTime Minimum = new(2026, 2, 1, 0, 0, 0, DateTimeKind.Utc);

	private static async Task<(CustomerAgreementModel, OrganizationServiceFakes)> Bind(bool external, bool accepted, DateTime? agreed = null)
	{
		var policy = new UserSettings();
		policy[UserSettings.CLOUD_AGREEMENT_MINIMUM_SIGNATURES_DATE] = Minimum.ToString("o");
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { TenantId = Guid.NewGuid(), IsExternalTenant = external })
			.On("CheckCustomerAgreementsExistanse", accepted)
			.On("GetPackage", new PackageInfo { UserId = 8 })
			.On("GetUserById", new UserInfo { UserId = 8, Email = "owner@contoso.test" })
			.On("GetUserSettings", policy)
			.On("GetCloudAgreementAcceptanceForOrganization", new CloudAgreementAcceptance { FirstName = "Ann", LastName = "Lee", Ip = "203.0.113.9", DateAgreedUtc = agreed });
		var service = new CustomerAgreementService(fakes.Provider, new CacheService(new MemoryCache(new MemoryCacheOptions())));
		return (await service.BindCustomerAgreement(4, 2, new CustomerAgreementModel()), fakes);
	}

	[Fact]
	public async Task An_agreement_is_sent_until_accepted_and_an_acceptance_before_the_policy_minimum_is_overdue()
	{
		// Nothing accepted yet: it may be sent, to the package owner, and no acceptance is read.
		var (open, openFakes) = await Bind(external: false, accepted: false);
		Assert.Equal((true, false, "owner@contoso.test"), (open.SendAgreementVisible, open.CustomerAgreementAccepted, open.EmailForSendCustomerAgreement));
		Assert.DoesNotContain(openFakes.Calls, c => c.Name == "GetCloudAgreementAcceptanceForOrganization");

		// Accepted before the minimum date: accepted, with the signer's details, and overdue.
		var (late, _) = await Bind(external: false, accepted: true, agreed: Minimum.AddDays(-3));
		Assert.Equal((false, true, true), (late.SendAgreementVisible, late.CustomerAgreementAccepted, late.AgreementOverdue));
		Assert.Equal(("Ann Lee", "from IP: 203.0.113.9"), (late.CustomerAgreementDisplayName, late.CustomerAgreementIp));
		Assert.False((await Bind(external: false, accepted: true, agreed: Minimum.AddDays(3))).Item1.AgreementOverdue);

		// An external tenant neither sends nor shows an acceptance.
		var (external, _) = await Bind(external: true, accepted: false);
		Assert.Equal((false, false), (external.SendAgreementVisible, external.CustomerAgreementAccepted));
		Assert.False((await Bind(external: true, accepted: true, agreed: Minimum)).Item1.CustomerAgreementAccepted);
	}
}
