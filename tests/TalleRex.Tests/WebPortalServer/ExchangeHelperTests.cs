using System.Data;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Exchange paging helper searches by substring and gives the count of its last page's result;
/// the protection report frequency is the organization's unless it is disabled there.
/// </summary>
public class ExchangeHelperTests
{
	[Fact]
	public async Task Paging_searches_by_substring_and_counts_the_last_result_and_a_disabled_frequency_takes_the_package_default()
	{
		var orgs = new DataSet();
		orgs.Tables.Add().Columns.Add("Count", typeof(int));
		orgs.Tables[0].Rows.Add(12);
		orgs.Tables.Add().Columns.Add("ItemName");
		var fakes = new OrganizationServiceFakes()
			.On("GetRawExchangeOrganizationsPaged", orgs)
			.On("GetAccountsPaged", new ExchangeAccountsPaged { RecordsCount = 7, PageItems = [new ExchangeAccount()] })
			.On("GetOrganizationGeneralSettings", new OrganizationGeneralSettings { EmailProtectionReportFrequency = EmailSecurityRecipientProtectionReportFrequencyEnum.Disabled })
			.On("GetDailyJournalEmailsSettingsFrequency", EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly);
		var helper = new ExchangeHelper(fakes.Provider);

		// A search value is wrapped for a substring match; the count is the total of the last page read.
		Assert.Same(orgs.Tables[1], await helper.GetExchangeOrganizationsPagedAsync(1, false, "ItemName", "sales", 10, 0, null));
		Assert.Equal("%sales%", fakes.ArgsOf("GetRawExchangeOrganizationsPaged")[3]);
		Assert.Equal(12, helper.GetExchangeOrganizationsPagedCount(1, false, "ItemName", "sales"));

		Assert.Single(await helper.GetExchangeAccountsPagedAsync(1, "1", "DisplayName", "", 10, 0, null));
		Assert.Equal("", fakes.ArgsOf("GetAccountsPaged")[3]);
		Assert.Equal(7, helper.GetExchangeAccountsPagedCount(1, "1", "DisplayName", ""));

		// Disabled on the organization: the package's default applies; any other setting is the organization's.
		Assert.Equal(EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly, await helper.GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(null!, 1, 2));
		fakes.On("GetOrganizationGeneralSettings", new OrganizationGeneralSettings { EmailProtectionReportFrequency = EmailSecurityRecipientProtectionReportFrequencyEnum.Report_Enabled });
		Assert.Equal(EmailSecurityRecipientProtectionReportFrequencyEnum.Report_Enabled, await helper.GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(null!, 1, 2));
	}
}
