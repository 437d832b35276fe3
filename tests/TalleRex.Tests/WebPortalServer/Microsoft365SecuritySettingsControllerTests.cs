using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's spam filtering policies follow the global policy unless the organization
/// overrides it, and then the global policy only fills the ones it lacks; every policy is given.
/// </summary>
public class Microsoft365SecuritySettingsControllerTests
{
	// A policy of the organization with every quarantine tag named, as the mapping to the page needs.
	private static T Tagged<T>(T policy)
	{
		foreach (var tag in typeof(T).GetProperties().Where(p => p.Name.EndsWith("QuarantineTag") && p.PropertyType == typeof(string)))
			tag.SetValue(policy, "AdminOnlyAccessPolicy");
		return policy;
	}

	private static async Task<(bool Zap, bool PhishGiven, bool GlobalAsked)> Read(bool overrides, bool phish, bool globalFails = false)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationMicrosoft365SecuritySettings", new EsOrganizationMicrosoft365SecuritySettingsModel
			{
				SpamFilteringOverrideGlobalPolicy = overrides,
				SpamFilteringAntiMalwarePolicy = Tagged(new Microsoft365SecurityAntiMalwarePolicy { ZapEnabled = true }),
				SpamFilteringAntiPhishPolicy = phish ? Tagged(new Microsoft365SecurityAntiPhishPolicy()) : null,
				SpamFilteringAntiSpamPolicy = Tagged(new Microsoft365SecurityAntiSpamPolicy()),
			})
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { AppPermissionsReadOnly = true });
		// The global policy: Zero-hour auto purge off.
		fakes.Table["GetAdminGlobalExchangeOnlineSecurityPolicy"] = _ => globalFails ? throw new InvalidOperationException() : new UserSettings();

		var settings = await new Microsoft365SecuritySettingsController(fakes.Provider, null!).GetSecuritySettings(1);
		Assert.True(settings.AppPermissionsReadOnly);
		Assert.NotNull(settings.SpamFilteringAntiSpamPolicy);
		return (settings.SpamFilteringAntiMalwarePolicy!.ZapEnabled, settings.SpamFilteringAntiPhishPolicy is not null, fakes.Calls.Any(c => c.Name == "GetAdminGlobalExchangeOnlineSecurityPolicy"));
	}

	[Fact]
	public async Task The_global_policy_replaces_the_organizations_unless_overridden_and_then_fills_only_the_gaps()
	{
		// Not overridden: the global policy stands in for the organization's.
		Assert.Equal((false, true, true), await Read(overrides: false, phish: true));
		// Overridden with all three: the organization's, without asking for the global policy.
		Assert.Equal((true, true, false), await Read(overrides: true, phish: true));
		// Overridden with one missing: the organization's, the missing one from the global policy.
		Assert.Equal((true, true, true), await Read(overrides: true, phish: false));
		// The global policy can't be read: the organization's stay and the missing one is given empty.
		Assert.Equal((true, true, true), await Read(overrides: false, phish: false, globalFails: true));
	}

	[Fact]
	public async Task The_anti_phish_lists_and_impersonation_state_are_read_and_saved()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationMicrosoft365SecuritySettings", new EsOrganizationMicrosoft365SecuritySettingsModel
			{
				SpamFilteringOverrideGlobalPolicy = true,
				SpamFilteringAntiMalwarePolicy = Tagged(new Microsoft365SecurityAntiMalwarePolicy()),
				SpamFilteringAntiPhishPolicy = Tagged(new Microsoft365SecurityAntiPhishPolicy { ExcludedSenders = ["boss@contoso.com"], TargetedDomainsToProtect = ["contoso.com"] }),
				SpamFilteringAntiSpamPolicy = Tagged(new Microsoft365SecurityAntiSpamPolicy()),
			});
		var controller = new Microsoft365SecuritySettingsController(fakes.Provider, null!);
		var settings = await controller.GetSecuritySettings(1);
		settings.SpamFilteringAntiPhishPolicy!.ImpersonationProtectionState = Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Manual;
		settings.SpamFilteringAntiPhishPolicy.ExcludedDomains = ["fabrikam.com"];

		await controller.SpamFilteringSettingsConfigure(1, settings);

		// The saved lists come back with the edited ones, and the picked state is sent.
		var sent = ((EsEoSpamFilteringConfigs)fakes.ArgsOf("Microsoft365SecuritySpamFilteringSettingsConfigure")[1]).AntiPhishPolicy;
		Assert.Equal(["boss@contoso.com"], sent.ExcludedSenders);
		Assert.Equal(["contoso.com"], sent.TargetedDomainsToProtect);
		Assert.Equal(["fabrikam.com"], sent.ExcludedDomains);
		Assert.Equal((int)Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Manual, sent.ImpersonationProtectionState);
	}
}
