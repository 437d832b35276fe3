using Bunit;
using Microsoft.Extensions.DependencyInjection;
using PasswordPolicyPage = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.PasswordPolicy.Index;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's password-policy page (014) loads its settings and then the provider-wide policy;
/// when the second load fails the page shows its error panel with Retry, not a form the user could save.</summary>
public class OrganizationPasswordPolicyPageTests : BunitContext
{
	[Fact]
	public void AFailedGlobalPolicyLoad_ShowsTheErrorPanelInsteadOfTheForm()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddSingleton(new IconsService());
		Services.AddSingleton(ControllerFake.Create<IPasswordPolicyController>((name, _) => name == nameof(IPasswordPolicyController.GetOrganizationPasswordSettings)
			? Task.FromResult(new OrganizationPasswordSettingsUi())
			: throw new InvalidOperationException(name)).Controller);
		Services.AddSingleton(ControllerFake.Create<IHostedOrganizationPoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller);
		ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = Render<PasswordPolicyPage>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find(".password-policy-error")));
		Assert.Empty(cut.FindAll("form"));
	}
}
