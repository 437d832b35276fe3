using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The bot policy (016, Telrivan policies): each model picker offers the default model first and then the
/// completion models by decoded name; a branding that can't be read leaves the company name unset without failing
/// the policy's load.</summary>
public class BotPolicyTests
{
	[Fact]
	public async Task ModelsFollowTheDefault_AndAnUnreadableBrandingDoesNotStopTheLoad()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ITalleRexPoliciesController>((name, _) => name switch
		{
			nameof(ITalleRexPoliciesController.GetBotPolicySettings) => Task.FromResult(new BotPolicyUi { Source = SettingsSource.OverrideHost, PolicyEnabled = true }),
			nameof(ITalleRexPoliciesController.GetBrandingPolicySettings) => Task.FromException<BrandingPolicyUi>(new InvalidOperationException("no branding")),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAgentModelsController>((name, _) => name == nameof(IAgentModelsController.GetCompletionAgentModels)
			? Task.FromResult(new[] { new AgentModelSettings { Id = 3, Name = "Q&amp;A model" } })
			: throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<BotPolicy>(p => p.Add(x => x.UserId, 1));

		cut.WaitForAssertion(() => Assert.Contains("DiagnosisCompanyNameNotSet", cut.Markup));
		var pickers = cut.FindComponents<Dropdown<int?>>();
		Assert.NotEmpty(pickers);
		Assert.All(pickers, p => Assert.Equal([(0, "DefaultAgentModel"), (3, "Q&A model")], p.Instance.Items.Select(i => (i.Key ?? -1, i.Label))));
		Assert.DoesNotContain(context.JSInterop.Invocations, i => i.Identifier == "showToast");
	}
}
