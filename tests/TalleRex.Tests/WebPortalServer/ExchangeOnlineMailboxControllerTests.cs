using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's Exchange Online mailbox pages through the portal server's controller: the list, the bulk
/// actions it offers, converting mailboxes within the quota, a mailbox's features, its delegates, the account picker
/// and a disclaimer's mailboxes.
/// </summary>
public class ExchangeOnlineMailboxControllerTests
{
	private static (ExchangeOnlineMailboxController, OrganizationServiceFakes) Controller(params string[] groups)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
		{
			GroupsArray = groups.Select(g => new HostingPlanGroupInfo { GroupName = g }).ToArray(),
			QuotasArray = [],
		});
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		return (new ExchangeOnlineMailboxController(fakes.Provider, null!, new EOMailboxService(fakes.Provider, packages, null!, null!)), fakes);
	}

	[Fact]
	public async Task The_list_asks_for_the_kinds_shown_from_the_page_first_row_and_keeps_the_chosen_location()
	{
		var (controller, fakes) = Controller();
		fakes.On("GetExchangeOnlineMailboxes", new ExchangeOnlineMailboxesPaged
		{
			TotalCount = 2,
			Items =
			[
				new() { AccountId = 1, PrimaryEmailAddress = "ann@contoso.test", OrganizationLocationId = 4, ArchiveEnabled = true },
				new() { AccountId = 2, PrimaryEmailAddress = "bob@contoso.test", OrganizationLocationId = 5 },
			],
		});

		var rows = await controller.GetExchangeOnlineMailboxesPaged(new EOMailboxTablePagedFilter
		{
			OrgItemId = 7, DisplayUserMailboxes = false, DisplayResourceMailboxes = false, PageIndex = 2, PageSize = 10,
			OrderBy = "DisplayName", LocationForFilter = 4,
		}, 3);

		// Shared mailboxes only ("1"), page 2 of 10 starts at row 20, sorted by the upper-cased column.
		var args = fakes.ArgsOf("GetExchangeOnlineMailboxes");
		Assert.Equal((7, "1", "DISPLAYNAME", 20, 10), ((int)args[0], (string)args[1], (string)args[4], (int)args[5], (int)args[6]));
		var row = Assert.Single(rows);
		Assert.Equal((1, "ann@contoso.test", true), (row.AccountId, row.PrimaryEmailAddress, row.ArchiveEnabled));
	}

	[Fact]
	public async Task The_bulk_actions_are_the_pages_own_and_email_security_and_daily_reports_come_with_the_space()
	{
		var (controller, fakes) = Controller(ResourceGroups.EmailSecurity);
		Assert.Equal([EOMailboxActionTypes.ConvertMailbox, EOMailboxActionTypes.SetEmailSecurity, EOMailboxActionTypes.UnsetEmailSecurity,
				EOMailboxActionTypes.SetSignature, EOMailboxActionTypes.SetServiceLevel, EOMailboxActionTypes.SetLocation, EOMailboxActionTypes.EnableArchiving],
			await controller.GetExchangeOnlineMailboxActions(3));

		fakes.On("IsDailyJournalEmailsSettingsEnabled", true);
		Assert.Contains(EOMailboxActionTypes.EnableDailyJournalEmail, await controller.GetExchangeOnlineMailboxActions(3));

		// Without e-mail security in the space, neither its actions nor the daily reports are offered.
		(controller, fakes) = Controller();
		fakes.On("IsDailyJournalEmailsSettingsEnabled", true);
		Assert.Equal([EOMailboxActionTypes.ConvertMailbox, EOMailboxActionTypes.SetSignature, EOMailboxActionTypes.SetServiceLevel,
			EOMailboxActionTypes.SetLocation, EOMailboxActionTypes.EnableArchiving], await controller.GetExchangeOnlineMailboxActions(3));
	}

	[Fact]
	public async Task Converting_to_shared_mailboxes_must_fit_the_allocation_counting_only_those_not_shared_yet()
	{
		var (controller, fakes) = Controller();
		fakes.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics { AllocatedO365SharedMailboxes = 2, O365SharedMailboxes = 1 });
		fakes.Table["GetAccountByUserPrincipalName"] = args => new OrganizationUser
		{
			AccountType = (string)args[0] == "ann@contoso.test" ? TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.SharedMailbox : TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.User,
		};

		// Ann is shared already: only Bob adds one, 1 + 1 fits 2.
		await controller.SetMailboxTypeForMultipleUsers(7, ExchangeAccountType.SharedMailbox, new ConvertMailboxOptions { UserPrincipalNames = ["ann@contoso.test", "bob@contoso.test"] });
		Assert.Equal([("ann@contoso.test", 10), ("bob@contoso.test", 10)],
			fakes.Calls.Where(c => c.Name == "SetMailboxType").Select(c => ((string)c.Args[1], (int)c.Args[2])));

		// Bob and Cid would make 3 of 2: refused before any mailbox changes.
		fakes.Calls.Clear();
		var refused = await Assert.ThrowsAsync<ApiException>(() => controller.SetMailboxTypeForMultipleUsers(7, ExchangeAccountType.SharedMailbox,
			new ConvertMailboxOptions { UserPrincipalNames = ["bob@contoso.test", "cid@contoso.test"] }));
		Assert.Equal(-2607, Assert.Single(refused.Errors).Code);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "SetMailboxType");
	}

	[Fact]
	public async Task The_features_tab_shows_the_default_report_frequency_and_saves_the_signature_and_the_chosen_frequency()
	{
		var (controller, fakes) = Controller(ResourceGroups.EmailSecurity);
		fakes.On("GetMailboxFeatures", new ExchangeOnlineMailoboxFeatures { OwaEnabled = true })
			.On("IsDailyJournalEmailsSettingsEnabled", true)
			.On("GetRecipientProtectionReport", new EmailSecurityRecipientProtectionReport { IsEnabled = false })
			.On("GetDailyJournalEmailsSettingsFrequency", EmailSecurityRecipientProtectionReportFrequencyEnum.DailyProtectionSummaryOnly)
			.On("GetAccountById", new ExchangeAccount { AccountId = 11, AccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.User });

		var features = await controller.GetMailboxFeatures(7, 3, 11, "ann@contoso.test");
		Assert.True(features.OwaEnabled);
		Assert.False(features.DailyJournalEmail);
		Assert.Equal(EmailSecurityRecipientProtectionReportFrequencyEnumUi.DailyProtectionSummaryOnly, features.EmailProtectionReportFrequency);

		features.EmailSignatureId = 5;
		features.DailyJournalEmail = true;
		features.EmailProtectionReportFrequency = EmailSecurityRecipientProtectionReportFrequencyEnumUi.MondayProtectionSummaryOnly;
		await controller.SaveMailboxFeatures(7, 3, 11, "ann@contoso.test", features);

		Assert.Equal([11, 5, 7], fakes.ArgsOf("SetMailboxSignature").Cast<int>());
		var journal = fakes.ArgsOf("EnableDailyJournalEmail");
		Assert.Equal(("ann@contoso.test", EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly),
			((string)journal[1], (EmailSecurityRecipientProtectionReportFrequencyEnum)journal[2]));
	}

	[Fact]
	public async Task Saving_delegates_sends_the_send_as_changes_and_replaces_the_send_on_behalf_list()
	{
		var (controller, fakes) = Controller();
		fakes.On("GetMailboxDelegation", new ExchangeOnlineMailboxDelegation
		{
			Mailboxes = [new() { DisplayName = "Bob", PrimaryEmailAddress = "bob@contoso.test" }, new() { DisplayName = "Cid", PrimaryEmailAddress = "cid@contoso.test" }],
			SendAsUsers = [new() { Trustee = "bob@contoso.test" }],
			SendOnBehalfUsers = [new() { User = "bob@contoso.test" }],
			FullAccessUsers = [], CalendarAccessUsers = [], ContactsAccessUsers = [],
		});

		var delegation = await controller.GetMailboxDelegation(7, "ann@contoso.test");
		Assert.Equal("Bob", Assert.Single(delegation.SendOnBehalfUsers).DisplayName);

		var cid = new ExchangeOnlineAccountUi { Id = "cid@contoso.test", DisplayName = "Cid", PrimaryEmailAddress = "cid@contoso.test" };
		delegation.SendAsUsers = [cid];
		delegation.SendOnBehalfUsers = [cid];
		await controller.SaveMailboxDelegation(7, "ann@contoso.test", delegation);

		var update = (ExchangeOnlineMailboxDelegationUpdate)fakes.ArgsOf("SaveMailboxDelegation")[2];
		Assert.Equal(["bob@contoso.test"], update.SendAsUsers.Select(u => u.Trustee));
		Assert.Equal(["cid@contoso.test"], update.NewSendAsUsers.Select(u => u.Trustee));
		Assert.Equal(["bob@contoso.test"], update.SendOnBehalfUsers.Select(u => u.User));
		Assert.Equal(["cid@contoso.test"], update.NewSendOnBehalfUsers.Select(u => u.User));
	}

	[Fact]
	public async Task The_account_picker_lists_the_kinds_asked_for_under_their_groups()
	{
		var (controller, fakes) = Controller();
		fakes.On("GetExchangeOnlineAccounts", new List<ExchangeAccount> { new() { AccountId = 1, AccountName = "ann", DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test" } })
			.On("GetExchangeOnlineDistributionGroups", new ExchangeOnlineDistributionGroupsPaged { Items = [new() { Name = "sales", DisplayName = "Sales", EmailAddress = "sales@contoso.test" }] })
			.On("GetMailContactsPaged", new ExchangeOnlineContactsPaged { Items = [new() { Id = "c1", DisplayName = "Carl", PrimaryEmailAddress = "carl@fabrikam.test" }] })
			.On("GetOrganizationSecurityGroupsPaged", new ExchangeAccountsPaged
			{
				PageItems =
				[
					new ExchangeAccount { AccountName = "Staff", AccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.SecurityGroup },
					new ExchangeAccount { AccountName = "Domain Users", AccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.DefaultSecurityGroup },
				],
			});

		// The mail flow tab's forwarding picker: mailboxes (by account name when they have no Azure object id), distribution lists and contacts.
		var accounts = await controller.GetAccounts(7, ExchangeOnlineAccountOptions.Contacts | ExchangeOnlineAccountOptions.DistributionLists | ExchangeOnlineAccountOptions.Mailboxes);
		Assert.Equal([("ann", ExchangeOnlineAccountSelectorGroupTypeUi.Mailbox), ("sales", ExchangeOnlineAccountSelectorGroupTypeUi.DistributionList),
			("c1", ExchangeOnlineAccountSelectorGroupTypeUi.Contact)], accounts.Select(a => (a.Id, a.SelectorGroupType)));
		Assert.DoesNotContain(fakes.Calls, c => c.Name is "GetOrganizationSecurityGroupsPaged" or "GetGuestUsersPaged" or "GetExchangeOnlinePublicFolders");

		// Security groups asked for alone: the default group of all users is left out.
		accounts = await controller.GetAccounts(7, ExchangeOnlineAccountOptions.SecurityGroups);
		Assert.Equal(["Staff"], accounts.Where(a => a.SelectorGroupType == ExchangeOnlineAccountSelectorGroupTypeUi.SecurityGroup).Select(a => a.Id));
	}

	[Fact]
	public async Task A_disclaimers_mailboxes_are_set_to_the_selection()
	{
		var (controller, fakes) = Controller();
		fakes.On("GetOrganizationAccountsByDisclaimerId", new[] { 1, 2 })
			.On("GetExchangeOnlineMailboxes", new ExchangeOnlineMailboxesPaged { Items = [new() { AccountId = 1 }, new() { AccountId = 2 }, new() { AccountId = 3 }] });

		await controller.UpdateDisclaimerUsers(new ExchangeDisclaimerUsersUi { OrgItemId = 7, DisclaimerId = 4, AccountIds = [2, 3] });

		Assert.Equal([7, 1, 4], fakes.ArgsOf("RemoveDisclaimerMember").Cast<int>());
		Assert.Equal([7, 3, 4], fakes.ArgsOf("AddDisclaimerMember").Cast<int>());
	}
}
