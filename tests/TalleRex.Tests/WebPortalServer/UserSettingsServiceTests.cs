using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// User policy settings: whether they are the account's own or inherited, who may override them, and
/// which Enterprise Server call a save goes to (a save of the platform's values clears the account's copy).
/// </summary>
public class UserSettingsServiceTests
{
	[Fact]
	public async Task Settings_tell_their_source_and_override_right_and_saves_go_by_page()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", admin);
		fakes.Table["GetUserRoleById"] = args => (int)args[0] == 8 ? UserRole.Reseller : UserRole.User;
		// User 9 has its own backup report policy; every other policy of it is inherited from user 1.
		fakes.Table["GetUserSettings"] = args => new UserSettings
			{ UserId = (string)args[1] == UserSettings.AZURE_BACKUP_REPORT_POLICY ? (int)args[0] : 1, SettingsName = (string)args[1] };
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		var service = new UserSettingsService(fakes.Provider, authorized, null!);

		// A customer may override only the backup report policies; a reseller any; the administrator's own none.
		var own = await service.GetEmptyUserSettings<AzureBackupReportPolicyUi>(9, UserSettings.AZURE_BACKUP_REPORT_POLICY);
		Assert.Equal((SettingsSource.OverrideHost, true), (own.Source, own.OverrideEnabled));
		var inherited = await service.GetEmptyUserSettings<AzureBackupReportPolicyUi>(9, UserSettings.AZURE_SECURITY_POLICY);
		Assert.Equal((SettingsSource.platform, false), (inherited.Source, inherited.OverrideEnabled));
		Assert.True((await service.GetEmptyUserSettings<AzureBackupReportPolicyUi>(8, UserSettings.AZURE_SECURITY_POLICY)).OverrideEnabled);
		Assert.False((await service.GetEmptyUserSettings<AzureBackupReportPolicyUi>(1, UserSettings.AZURE_BACKUP_REPORT_POLICY)).OverrideEnabled);

		// Back to the platform's values: the account's copy is saved empty.
		await service.UpdateUserSettings(new UserSettings { UserId = 9, SettingsName = "P", SettingsArray = [["k", "v"]] }, null, SettingsSource.platform);
		var cleared = (UserSettings)fakes.ArgsOf("UpdateUserSettings")[1];
		Assert.Equal((9, "P", null), (cleared.UserId, cleared.SettingsName, cleared.SettingsArray));
		// A view of the policy settings page saves through the account policy call, with the values given.
		await service.UpdateUserSettings(new UserSettings { UserId = 9, SettingsName = "P", SettingsArray = [["k", "v"]] },
			Control.Parse(Page.UserAccountPolicySettings.Name, "EditSettings"), SettingsSource.OverrideHost);
		Assert.Equal("v", ((UserSettings)fakes.ArgsOf("UpdateUserAccountPolicySettings")[1])["k"]);
		Assert.Single(fakes.Calls, c => c.Name == "UpdateUserSettings");

		// No source is accepted only without a page.
		await Assert.ThrowsAsync<ArgumentException>(() => service.UpdateUserSettings(new UserSettings { UserId = 9, SettingsName = "P" },
			Control.UserAccountPolicySettings_EditSettings, SettingsSource.None));
	}
}
