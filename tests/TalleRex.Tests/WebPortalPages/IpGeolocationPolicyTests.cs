using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.SystemPolicies;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The IP geolocation policy (016, system policies): the Azure Maps access panel shows the server's error when
/// no token is issued, and is checked again after a save, then showing the token's validity instead.</summary>
public class IpGeolocationPolicyTests
{
	[Fact]
	public async Task TheAccessPanelShowsTheError_ThenTheValidityOnceASaveFixesIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new IpGeolocationPolicyUi { Source = SettingsSource.OverrideHost };
		var (policies, fake) = ControllerFake.Create<ISystemPoliciesController>((name, args) => name switch
		{
			nameof(ISystemPoliciesController.GetIpGeolocationPolicyPolicySettings) => Task.FromResult(policy),
			nameof(ISystemPoliciesController.SaveIpGeolocationPolicyPolicySettings) => Task.FromResult((IpGeolocationPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		var tokens = new Queue<AzureMapsTokenUi?>([new AzureMapsTokenUi { Token = "", Error = "AuthorizationFailed" }, new AzureMapsTokenUi { Token = "sas-token", ExpiresOn = DateTime.UtcNow.AddHours(1) }]);
		var (settings, _) = ControllerFake.Create<ISystemSettingsController>((name, _) =>
			name == nameof(ISystemSettingsController.GetAzureMapsToken) ? Task.FromResult(tokens.Dequeue()) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(settings);

		var cut = context.Render<IpGeolocationPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => Assert.Contains("AuthorizationFailed", cut.Markup));
		Assert.DoesNotContain("Status_Working", cut.Markup);

		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains("Status_Working", cut.Markup));
		Assert.DoesNotContain("AuthorizationFailed", cut.Markup);
		Assert.Single(fake.Calls, c => c.Name == nameof(ISystemPoliciesController.SaveIpGeolocationPolicyPolicySettings));
	}
}
