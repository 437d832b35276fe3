using Bunit;
using Microsoft.Extensions.DependencyInjection;
using PasswordPolicyPage = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.PasswordPolicy.Index;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's password-policy page (014) loads its settings and then the provider-wide policy;
/// when the second load fails the page shows its error panel with Retry, not a form the user could save; once both load,
/// the lockout fields show only while the lockout switch is on.</summary>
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

	[Fact]
	public void TheLockoutFields_ShowOnlyWhileTheLockoutSwitchIsOn()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		Services.AddSingleton(ControllerFake.Create<IPasswordPolicyController>((name, _) => Task.FromResult(new OrganizationPasswordSettingsUi())).Controller);
		Services.AddSingleton(ControllerFake.Create<IHostedOrganizationPoliciesController>((name, _) => Task.FromResult(new ExchangePolicyUi())).Controller);
		ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = Render<PasswordPolicyPage>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("form")));
		Assert.Empty(cut.FindAll("section[aria-labelledby=password-policy-lockout] .password-policy-grid"));
		cut.Find(".password-policy-switch input[type=checkbox]").Change(true);
		Assert.NotEmpty(cut.FindAll("section[aria-labelledby=password-policy-lockout] .password-policy-grid"));
	}
}
