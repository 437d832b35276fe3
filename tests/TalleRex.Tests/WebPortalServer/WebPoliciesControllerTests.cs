using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The domain policy refuses resolver settings out of range before anything is saved.
/// </summary>
public class WebPoliciesControllerTests
{
	// No services: a policy that passes the checks goes on to the settings service, absent here.
	private static Task Save(DomainPolicyUi policy) =>
		new WebPoliciesController(null!, null!, null!, null!, null!).SaveDomainPolicySettings(1, policy);

	[Fact]
	public async Task Resolver_settings_out_of_range_are_refused_and_the_bounds_are_allowed()
	{
		Assert.Contains("timeout", (await Assert.ThrowsAsync<ApiException>(() => Save(new DomainPolicyUi { ExternalDnsTimeoutMs = 499 }))).Message);
		Assert.Contains("timeout", (await Assert.ThrowsAsync<ApiException>(() => Save(new DomainPolicyUi { ExternalDnsTimeoutMs = 30_001 }))).Message);
		Assert.Contains("retries", (await Assert.ThrowsAsync<ApiException>(() => Save(new DomainPolicyUi { ExternalDnsRetries = 6 }))).Message);
		Assert.Contains("Newly registered", (await Assert.ThrowsAsync<ApiException>(() => Save(new DomainPolicyUi { NewlyRegisteredDomainDays = 0 }))).Message);
		Assert.Contains("resolver", (await Assert.ThrowsAsync<ApiException>(() => Save(new DomainPolicyUi { ExternalDnsResolvers = "" }))).Message);

		// At the bounds the checks pass and the save reaches the (absent) settings service.
		Exception? atBounds = await Record.ExceptionAsync(() => Save(new DomainPolicyUi { ExternalDnsTimeoutMs = 500, ExternalDnsRetries = 5, NewlyRegisteredDomainDays = 365 }));
		Assert.IsNotType<ApiException>(atBounds);
	}
}
