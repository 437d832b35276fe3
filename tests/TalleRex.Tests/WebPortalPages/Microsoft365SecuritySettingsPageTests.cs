using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 security settings page (part 044): it shows the organization's saved settings and, with
/// Exchange Online and the licences, the state that the tenant reports for Safe Links and the standard preset policy,
/// with the portal link while that policy is not initialized, and the organization's own spam filtering policies; a repair rewrites the Safe Links configuration.</summary>
public class Microsoft365SecuritySettingsPageTests
{
	[Fact]
	public async Task ThePageShowsTheSettingsAndTheTenantsState_AndRepairsSafeLinks()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var authorization = context.AddAuthorization();
		authorization.SetAuthorized("admin");
		authorization.SetClaims(new Claim("ispeer", "false"), new Claim("peerroleid", "0"), new Claim("permissions", "{}"));
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name == nameof(IMenuController.GetDefaults)
			? Task.FromResult(new MenuDefaults { UserId = 3, PackageId = 2, OrgId = 5 })
			: throw new InvalidOperationException(name)).Controller);
		var tenant = Guid.NewGuid();
		var settings = new Microsoft365SecuritySettingsUi
		{
			SendUnifiedAuditLogReportEnabled = true,
			SendUnifiedAuditLogReportEmailAddressToNotify = "audit@contoso.test",
			SafeLinksEnabled = true,
			SafeLinksDomains = ["contoso.test"],
			StandardProtectionEnabled = false,
			// The organization's own spam filtering policies, drawn in full.
			SpamFilteringEnabled = true,
			SpamFilteringOverrideGlobalPolicy = true,
			SpamFilteringAntiMalwarePolicy = new() { EnableFileFilter = true, FileTypes = ["exe"], CustomNotifications = true, CustomFromName = "Acme security" },
			SpamFilteringAntiPhishPolicy = new() { EnableTargetedUserProtection = true, TargetedUserProtectionAction = Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine },
			SpamFilteringAntiSpamPolicy = new() { SpamAction = Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject, ModifySubjectValue = "[SPAM]" },
		};
		var (security, fake) = ControllerFake.Create<IMicrosoft365SecuritySettingsController>((name, args) => name switch
		{
			nameof(IMicrosoft365SecuritySettingsController.GetSecuritySettings) => Task.FromResult(settings),
			nameof(IMicrosoft365SecuritySettingsController.SafeLinksLicenseExists) => Task.FromResult(true),
			nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyLicenseExists) => Task.FromResult(true),
			nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyInitialized) => Task.FromResult(false),
			nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsIsConfigured) => Task.FromResult(false),
			nameof(IMicrosoft365SecuritySettingsController.SpamFilteringSettingsIsConfigured) => Task.FromResult(true),
			nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsConfigure) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(security);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineSharedController>((name, _) =>
			name == nameof(IExchangeOnlineSharedController.IsExchangeOnlineExists) ? Task.FromResult(true) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainSelectorController>((_, _) =>
			Task.FromResult(new[] { new OrganizationDomainNameUi { DomainName = "contoso.test" } })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeAccountController>((_, _) => Task.FromResult(Array.Empty<ExchangeAccountUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationO365TenantIdCashed) => Task.FromResult<Guid?>(tenant),
			// The save button asks whether the organization's cloud app is read-only.
			nameof(IOrganizationSharedController.GetOrganizationO365SettingsCashed) => Task.FromResult(new OrganizationO365SettingsUi()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/organizations/microsoft-365/security-settings?orgItemId=5&packageId=2");

		var cut = context.Render<Microsoft365SecuritySettings>();

		cut.WaitForAssertion(() => Assert.Contains($"presetSecurityPolicies?tid={tenant}", cut.Markup));
		Assert.Contains("audit@contoso.test", cut.Markup);
		Assert.Contains("State.NotConfigured", cut.Markup);
		Assert.Contains("State.Configured", cut.Markup);
		Assert.Contains("Acme security", cut.Markup);
		Assert.Contains("[SPAM]", cut.Markup);
		Assert.Contains("\"exe\"", cut.Markup);
		Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsIsConfigured)).Args[0]);
		Assert.Equal(2, fake.Calls.Single(c => c.Name == nameof(IMicrosoft365SecuritySettingsController.SafeLinksLicenseExists)).Args[0]);
		// Standard protection is off, so the tenant is not asked about it.
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IMicrosoft365SecuritySettingsController.StandardProtectionSettingsIsConfigured));

		await cut.InvokeAsync(() => cut.FindComponents<Button>().Single(b => b.Markup.Contains("Button.Repair")).Instance.OnClick.InvokeAsync());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsConfigure) && Equals(c.Args[0], 5)));
	}
}
