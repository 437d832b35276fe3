using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Mailbox archives: an export is a one-time schedule whose parameters say which side is archived
/// and which mailbox is exported, by whom; a blob archive is handed out by its storage link once
/// the organization has a storage key.
/// </summary>
public class ExchangeAccountArchivesControllerTests
{
	private static ExchangeAccountArchivesController Controller(OrganizationServiceFakes fakes)
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		fakes.On("GetCurrentLoggedPeer", user);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		return new ExchangeAccountArchivesController(fakes.Provider, authorized, null!);
	}

	private static Dictionary<string, string> ExportParameters(ExchangeAccountStatusUi status, out ScheduleInfo schedule)
	{
		var fakes = new OrganizationServiceFakes();
		Controller(fakes).ExportMailbox(3, 12, 40, "ann@contoso.test", "https://archives", status).GetAwaiter().GetResult();
		schedule = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		return schedule.Parameters.ToDictionary(p => p.ParameterId, p => p.ParameterValue);
	}

	[Fact]
	public async Task Export_schedules_one_run_for_the_side_and_mailbox_the_status_names_and_blob_archives_get_their_storage_link()
	{
		// On-premise: the on-premise side only, the archive mailbox.
		var onPremise = ExportParameters(ExchangeAccountStatusUi.ArchivingMailboxOnPremise, out var schedule);
		Assert.Equal(("True", "False", "ArchivingMailbox"), (onPremise["ARCHIVE_MAILBOX"], onPremise["ARCHIVE_ONLINE_MAILBOX"], onPremise["MAILBOX_TYPE"]));
		Assert.Equal(("40", "3", "7", "true", "https://archives"),
			(onPremise["ACCOUNT_ID"], onPremise["ITEM_ID"], onPremise["DELETED_BY_ID"], onPremise["REMOVE_SCHEDULE_AFTER_EXECUTION"], onPremise["ARCHIVES_LINK"]));
		Assert.Equal(("OneTime", 12, "Archiving Mailbox|40: ann@contoso.test"), (schedule.ScheduleTypeId, schedule.PackageId, schedule.ScheduleName));

		// Online: the online side; its primary mailbox, and the archive mailbox for any other status.
		var online = ExportParameters(ExchangeAccountStatusUi.ArchivingMailboxOnline, out _);
		Assert.Equal(("False", "True", "Mailbox"), (online["ARCHIVE_MAILBOX"], online["ARCHIVE_ONLINE_MAILBOX"], online["MAILBOX_TYPE"]));
		Assert.Equal("ArchivingMailbox", ExportParameters(ExchangeAccountStatusUi.PendingExportOnlineArchiveMailboxActiveUserArchives, out _)["MAILBOX_TYPE"]);

		// A blob archive with a stored key: the storage link.
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationGeneralSettings", new OrganizationGeneralSettings { AzureStorageAccountKey = "key" })
			.On("GetArchiveFileSasUri", new Uri("https://blob.test/a.pst?sig=1"));
		Assert.Equal(new Uri("https://blob.test/a.pst?sig=1"), await Controller(fakes).GetDownloadUri(12, 3, 40, 5, "a.pst", true));
		Assert.Equal([3, 40, 5], fakes.ArgsOf("GetArchiveFileSasUri"));
	}
}
