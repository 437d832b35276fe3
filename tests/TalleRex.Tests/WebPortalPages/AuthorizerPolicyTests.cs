using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The authorizer policy (016, documentation policies): with documents on and a partner organization set, a
/// user other than the first asks for the Teams owners' sync with the save only when he holds a package of his own,
/// and a requested sync is then shown as scheduled.</summary>
public class AuthorizerPolicyTests
{
	[Theory]
	[InlineData(new int[0], false)]
	[InlineData(new[] { 12 }, true)]
	public async Task TheSaveAsksForTheOwnersSyncOnlyForAUserWithAPackage(int[] packages, bool sync)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<AncestorsPeersTagSelector>();
		var (policies, fake) = ControllerFake.Create<IDocumentationPoliciesController>((name, args) => name switch
		{
			nameof(IDocumentationPoliciesController.GetAuthorizerPolicySettings) => Task.FromResult(new AuthorizerPolicyUi { Source = SettingsSource.OverrideHost }),
			nameof(IDocumentationPoliciesController.GetDocumentsPolicySettings) => Task.FromResult(new DocumentsPolicyUi { DocumentsEnabled = true }),
			nameof(IDocumentationPoliciesController.SaveAuthorizerPolicySettings) => Task.FromResult((AuthorizerPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(ControllerFake.Create<IDocumentsController>((name, _) => Task.FromResult(name == nameof(IDocumentsController.IsServeradminPartnerOrganizationSpecified))).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(packages)).Controller);

		var cut = context.Render<AuthorizerPolicy>(p => p.Add(x => x.UserId, 5));
		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.DoesNotContain("SyncTeamOwnersTaskScheduled", cut.Markup);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDocumentationPoliciesController.SaveAuthorizerPolicySettings)));
		Assert.Equal(sync, fake.Calls.Single(c => c.Name == nameof(IDocumentationPoliciesController.SaveAuthorizerPolicySettings)).Args[2]);
		Assert.Equal(sync, cut.Markup.Contains("SyncTeamOwnersTaskScheduled"));
	}
}
