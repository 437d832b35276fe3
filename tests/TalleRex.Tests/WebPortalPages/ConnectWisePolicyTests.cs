using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The ConnectWise policy's edit page (settings/policies/edit, SettingsConnectWisePolicy): its fields show
/// the stored policy, and what is typed is saved.</summary>
public class ConnectWisePolicyTests
{
	[Fact]
	public async Task TheStoredPolicyIsShown_AndTheTypedApiAddressAndBoardAreSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		ConnectWisePolicyUi? saved = null;
		var (controller, _) = ControllerFake.Create<ITalleRexPoliciesController>((name, args) => name switch
		{
			nameof(ITalleRexPoliciesController.GetConnectWisePolicy) => Task.FromResult(new ConnectWisePolicyUi { Source = SettingsSource.OverrideHost, IntegrationEnabled = true, CompanyId = "acme" }),
			nameof(ITalleRexPoliciesController.SaveConnectWisePolicy) => Task.FromResult(saved = (ConnectWisePolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<ConnectWisePolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForElement("input[type=text]");
		var inputs = cut.FindAll("input[type=text]");
		Assert.Contains(inputs, i => i.GetAttribute("value") == "acme");
		inputs[0].Change("http://cw.test/v4_6_release/apis/3.0/");
		cut.FindAll("input[type=text]")[4].Change("Help Desk");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(("http://cw.test/v4_6_release/apis/3.0/", "Help Desk", true), (saved?.ApiUrl, saved?.TicketBoardName, saved?.IntegrationEnabled)));
	}
}
