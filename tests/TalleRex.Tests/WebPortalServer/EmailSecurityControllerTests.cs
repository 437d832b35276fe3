using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Controllers.Shared.Mail;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The email protection report of mail users: the organization's own frequency is the default unless
/// it has none, then the space's daily journal frequency is; and a report switched off is stored with
/// no frequency whatever was chosen.
/// </summary>
public class EmailSecurityControllerTests
{
	[Fact]
	public async Task The_organization_frequency_wins_over_the_space_and_a_disabled_report_keeps_no_frequency()
	{
		var settings = new OrganizationGeneralSettings { EmailProtectionReportFrequency = EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly };
		var fakes = new OrganizationServiceFakes().On("GetOrganizationGeneralSettings", settings)
			.On("GetDailyJournalEmailsSettingsFrequency", EmailSecurityRecipientProtectionReportFrequencyEnum.DailyProtectionSummaryOnly);
		var controller = new EmailSecurityController(fakes.Provider, null!, null!);

		Assert.Equal(EmailSecurityRecipientProtectionReportFrequencyEnumUi.MondayProtectionSummaryOnly,
			await controller.GetDefaultEmailSecurityRecipientProtectionReportFrequency(40, 12));
		settings.EmailProtectionReportFrequency = EmailSecurityRecipientProtectionReportFrequencyEnum.None;
		Assert.Equal(EmailSecurityRecipientProtectionReportFrequencyEnumUi.DailyProtectionSummaryOnly,
			await controller.GetDefaultEmailSecurityRecipientProtectionReportFrequency(40, 12));

		// Switched off: stored with no frequency; switched on: with the chosen one.
		await controller.SetDailyJournalEmailForMultipleUsers(40, ["a@contoso.com"], false, EmailSecurityRecipientProtectionReportFrequencyEnumUi.Report_Enabled);
		await controller.SetDailyJournalEmailForMultipleUsers(40, ["a@contoso.com"], true, EmailSecurityRecipientProtectionReportFrequencyEnumUi.Report_Enabled);
		Assert.Equal([EmailSecurityRecipientProtectionReportFrequencyEnum.None, EmailSecurityRecipientProtectionReportFrequencyEnum.Report_Enabled],
			fakes.Calls.Where(c => c.Name == "SetDailyJournalEmailForMultipleUsers").Select(c => c.Args[3]));
	}
}
