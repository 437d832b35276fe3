using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Azure plan subscriptions: a new subscription takes the company's name with a number added until
/// it is unused in the plan, the stored subscription ids follow the plan when their count differs,
/// and the security contacts are sent trimmed, or not at all when none are given.
/// </summary>
public class AzureSubscriptionsServiceTests
{
	[Fact]
	public async Task A_new_subscription_gets_an_unused_name_and_the_stored_ids_follow_the_plan()
	{
		var tenant = Guid.NewGuid();
		var fakes = new OrganizationServiceFakes()
			.On("GetCustomerAzurePlanSubscriptionsById", new[] { new PartnerSubscription { Id = "s1", FriendlyName = "Contoso Microsoft Azure" }, new PartnerSubscription { Id = "s2", FriendlyName = "Contoso Microsoft Azure 1" } })
			.On("GetPartnerBillingProfile", new PartnerBillingProfile { CompanyName = "Contoso" });
		// The stored settings know one subscription of the plan.
		fakes.Table["GetOrganizationO365Settings"] = _ => new OrganizationO365Settings { TenantId = tenant, OrganizationAzureSettings = new OrganizationAzureSettings { AzurePlanId = "plan", SubscriptionsIds = ["s1"] } };
		var service = new AzureSubscriptionsService(fakes.Provider, new CacheService(new MemoryCache(new MemoryCacheOptions())), new ServerFakes.Keys<AzureSubscriptionsService>(), null!, null!);

		await service.CreateSubscriptionInAzurePlan(1, "plan", 2);

		// Both the plain name and the first numbered one are taken: the second number.
		Assert.Equal("Contoso Microsoft Azure 2", fakes.ArgsOf("CreateSubscriptionInAzurePlan")[1]);
		// The stored ids were one short: they are saved as the plan's.
		Assert.Equal(["s1", "s2"], ((OrganizationO365Settings)fakes.ArgsOf("UpdateOrganizationO365Settings")[1]).OrganizationAzureSettings.SubscriptionsIds);

		// Security contacts are sent trimmed, with the tenant; none given sends nothing.
		await service.UpdateSecurityProfilePolicy(1, "s1", new AzureSubscriptionModel { SecurityContactEmails = "a@x.test, b@x.test " });
		await service.UpdateSecurityProfilePolicy(1, "s1", new AzureSubscriptionModel());
		var sent = fakes.ArgsOf("UpdateSecurityPolicySecurityContactEmails");
		Assert.Equal(["a@x.test", "b@x.test"], (IEnumerable<string>)sent[2]);
		Assert.Equal(tenant.ToString("D"), sent[3]);
	}
}
