using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An organization's general settings: the report name loses its spaces (none left: no override),
/// a disabled Azure storage account is cleared, the Huntress keys' time moves only when a key
/// changed; the Azure apps report is deleted when turned off, else saved weekly on the chosen day
/// or once to send now.
/// </summary>
public class OrganizationGeneralSettingsControllerTests
{
	[Fact]
	public async Task Settings_are_cleaned_before_saving_and_the_apps_report_is_deleted_kept_weekly_or_sent_once()
	{
		var updated = new DateTime(2026, 1, 5, 0, 0, 0, DateTimeKind.Utc);
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationGeneralSettingsExtended", new OrganizationGeneralSettings { HuntressOrganizationKey = "h1", HuntressKeysUpdatedUtc = updated })
			.On("GetOrganization", new Organization { OrganizationId = "contoso" });
		var controller = new OrganizationGeneralSettingsController(fakes.Provider, null!, null!, null!, null!);

		await controller.UpdateOrganizationGeneralSettings(3, new OrganizationGeneralSettingsUi
		{
			OverrideOrganizationNameInReports = " Contoso  Ltd ", HuntressOrganizationKey = "h1", UseExistingHuntressAccountKey = true,
			EnableAzureStorageAccount = false, AzureStorageAccountResourceId = "/subscriptions/1/sa", AzureStorageAccountKey = "k",
		});
		var saved = (OrganizationGeneralSettings)fakes.ArgsOf("UpdateOrganizationGeneralSettings")[1];
		Assert.Equal(("ContosoLtd", updated), (saved.OverrideOrganizationNameInReports, saved.HuntressKeysUpdatedUtc));
		Assert.Equal(("", "", false), (saved.AzureStorageAccountResourceId, saved.AzureStorageAccountKey, saved.UseExistingAzureStorageAccountKey));

		// Only spaces: no override; a new Huntress organization key: updated now.
		fakes.Calls.Clear();
		await controller.UpdateOrganizationGeneralSettings(3, new OrganizationGeneralSettingsUi { OverrideOrganizationNameInReports = "   ", HuntressOrganizationKey = "h2", EnableAzureStorageAccount = true });
		saved = (OrganizationGeneralSettings)fakes.ArgsOf("UpdateOrganizationGeneralSettings")[1];
		Assert.Null(saved.OverrideOrganizationNameInReports);
		Assert.True(saved.HuntressKeysUpdatedUtc > updated);

		// Turned off: the schedule is deleted, or nothing happens without one.
		fakes.Calls.Clear();
		await controller.SetAzureAppsReportSchedule(false, 8, 7, 3, null!, [], 0, false);
		await controller.SetAzureAppsReportSchedule(false, null, 7, 3, null!, [], 0, false);
		Assert.Equal(new object[] { 8 }, Assert.Single(fakes.Calls).Args);
		Assert.Equal("DeleteScheduleWithNoRestrictions", fakes.Calls[0].Name);

		// On: the stored schedule updated weekly, day 0 (Sunday) as the Sunday bit.
		await controller.SetAzureAppsReportSchedule(true, 8, 7, 3, null!, [], 0, false);
		var weekly = (ScheduleInfo)fakes.ArgsOf("UpdateScheduleWithNoRestrictions")[0];
		Assert.Equal((8, ScheduleType.Weekly, ScheduleWeekDays.Sunday, "contoso Azure Apps Report"), (weekly.ScheduleId, weekly.ScheduleType, weekly.WeekDays, weekly.ScheduleName));
		Assert.Equal(["3", ""], weekly.Parameters.Select(p => p.ParameterValue));

		// Sent now: a new one-time schedule, whatever schedule is stored; day 1 is Monday.
		await controller.SetAzureAppsReportSchedule(false, 8, 7, 3, "it@contoso.test", [], 1, true);
		var once = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal((0, ScheduleType.Once, ScheduleWeekDays.Monday), (once.ScheduleId, once.ScheduleType, once.WeekDays));
	}
}
