using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;
using TalleRex.Providers.Base.Intune.Configs.WinApp;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Xunit;
using AutopilotTemplate = TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Device management enums (Intune apps and compliance, Autopilot, agent settings, DEX, mobile devices) whose
/// provider or Enterprise Server members are spelt otherwise than the portal's: WebMapper converts each to the
/// member of the same meaning instead of throwing.
/// </summary>
public class DeviceManagementEnumMappingTests
{
	[Fact]
	public void Huntress_app_type_goes_both_ways()
	{
		var ui = WebMapper.ToIntuneAppUi(new IntuneApp { Name = "Huntress", Type = IntuneAppType.Huntress });
		Assert.Equal(IntuneAppTypeUi.WinAppHuntress, ui.Type);

		Assert.Equal(IntuneAppType.Huntress, WebMapper.ToIntuneApp(ui)!.Type);
	}

	[Fact]
	public void Win32_app_install_and_restart_behavior_take_the_graph_spelling()
	{
		// The provider's members are Graph's values (system, basedOnReturnCode); the page's are capitalised.
		var ui = WebMapper.ToIntuneWinAppConfigUi(new IntuneWinAppConfig { InstallBehavior = RunAsAccount.user, RestartBehavior = DeviceRestartBehavior.basedOnReturnCode })!;
		Assert.Equal(RunAsAccountUi.User, ui.InstallBehavior);
		Assert.Equal(DeviceRestartBehaviorUi.BasedOnReturnCode, ui.RestartBehavior);

		var back = WebMapper.ToIntuneWinAppConfig(new IntuneWinAppConfigUi { InstallBehavior = RunAsAccountUi.System, RestartBehavior = DeviceRestartBehaviorUi.Suppress })!;
		Assert.Equal(RunAsAccount.system, back.InstallBehavior);
		Assert.Equal(DeviceRestartBehavior.suppress, back.RestartBehavior);
	}

	[Fact]
	public void Office_architecture_takes_the_graph_spelling()
	{
		var ui = WebMapper.ToIntuneMicrosoft365AppConfigUi(new IntuneMicrosoft365AppConfig { OfficePlatformArchitecture = OfficePlatformArchitecture.x86 })!;
		Assert.Equal(OfficePlatformArchitectureUi.X86, ui.OfficePlatformArchitecture);

		Assert.Equal(OfficePlatformArchitecture.x64, WebMapper.ToOfficePlatformArchitecture(OfficePlatformArchitectureUi.X64));
	}

	[Fact]
	public void Compliance_profile_platform_maps_mac_and_ios()
	{
		Assert.Equal(IntuneSettingsPlatformTypeUi.Mac, WebMapper.ToIntuneSettingsPlatformTypeUi(IntuneComplianceProfilePlatform.MacOs));
		Assert.Equal(IntuneSettingsPlatformTypeUi.iOS, WebMapper.ToIntuneSettingsPlatformTypeUi(IntuneComplianceProfilePlatform.iOs));
		Assert.Equal(IntuneComplianceProfilePlatform.MacOs, WebMapper.ToIntuneComplianceProfilePlatform(IntuneSettingsPlatformTypeUi.Mac));
	}

	[Fact]
	public void Autopilot_template_keeps_its_user_driven_mode_and_azure_ad_join()
	{
		var ui = WebMapper.ToWindowsAutopilotTemplateUi(new AutopilotTemplate
		{
			Name = "Default",
			DeploymentMode = WindowsAutopilotTemplateDeploymentMode.UserDriven,
			AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinType.AzureAdJoin,
			EulaHidden = true,
		})!;

		Assert.Equal(WindowsAutopilotTemplateDeploymentModeUi.UserDriven, ui.DeploymentMode);
		Assert.Equal(WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined, ui.AzureAdJoinType);
		Assert.Equal(WindowsAutopilotTemplateShowHideTypeUi.Hide, ui.ShowMicrosoftSoftwareLicenseTerms);
		Assert.Equal(WindowsAutopilotTemplateShowHideTypeUi.Show, ui.ShowPrivacySettings);

		// The page's Entra join goes back as the join that WebMapper.IntuneApps tells from the hybrid one.
		Assert.Equal(WindowsAutopilotTemplateAzureAdJoinType.AzureAdJoin, WebMapper.ToWindowsAutopilotTemplate(ui).AzureAdJoinType);
		// The type the settings page's add page gives a new template reaches the Enterprise Server.
		ui.Type = WindowsAutopilotTemplateTypeUi.CloudAssigned;
		Assert.Equal(WindowsAutopilotTemplateType.CloudAssigned, WebMapper.ToWindowsAutopilotTemplate(ui).Type);
	}

	[Fact]
	public void Mobile_device_wipe_states_reach_the_page()
	{
		// Confirm: a wipe requested or sent; Wiped: a wipe acknowledged (ExchangeOnlineService).
		Assert.Equal(ExchangeOnlineMobileDeviceStatusUi.PendingWipe, WebMapper.ToExchangeOnlineMobileDeviceUi(new ExchangeOnlineMobileDevice { Status = ExchangeOnlineMobileDeviceStatus.Confirm })!.Status);
		Assert.Equal(ExchangeOnlineMobileDeviceStatusUi.WipeSuccessful, WebMapper.ToExchangeOnlineMobileDeviceUi(new ExchangeOnlineMobileDevice { Status = ExchangeOnlineMobileDeviceStatus.Wiped })!.Status);
	}

	[Fact]
	public void Agent_settings_types_of_the_devices_service_reach_the_page()
	{
		Assert.Equal(WinAgentSettingsTypeUi.Device, WebMapper.ToWinAgentSettingsUi(new WinAgentSettings { Type = WinAgentSettingsType.SingleDeviceSetting }).Type);
		Assert.Equal(WinAgentSettingsTypeUi.Default, WebMapper.ToWinAgentSettingsUi(new WinAgentSettings { Type = WinAgentSettingsType.WinAgentSettingsDefault }).Type);
		// A new or copied profile, which the settings list lets its organization delete.
		Assert.Equal(WinAgentSettingsTypeUi.Organization, WebMapper.ToWinAgentSettingsUi(new WinAgentSettings { Type = WinAgentSettingsType.WinAgentSettingsDevice }).Type);
	}

	[Fact]
	public void Dex_reasons_are_carried_as_a_mask()
	{
		var ui = WebMapper.ToDexScoreResultUi(new DexScoreResult
		{
			Reasons = DexReason.Cpu | DexReason.Memory,
			NoDataReasons = DexReason.Gpu,
			IssueDetails = [],
		})!;

		Assert.Equal(DexReasonUi.Cpu | DexReasonUi.Memory, ui.Reasons);
		Assert.Equal(DexReasonUi.Gpu, ui.NoDataReasons);
	}
}
