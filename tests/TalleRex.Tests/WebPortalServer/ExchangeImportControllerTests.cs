using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Providers.Base.HostedSolution.Import;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Importing directory users: the chosen OU ("East/Sales", read from the root) keeps the entries
/// whose path has exactly those OUs, the list is reloaded and cached for the unfiltered view, and
/// an import answers with a warning, the error of its code, a general error or success.
/// </summary>
public class ExchangeImportControllerTests
{
	[Fact]
	public async Task Entries_are_filtered_by_their_ou_path_and_an_import_answers_by_its_outcome()
	{
		var fakes = new OrganizationServiceFakes().On("GetAllDirectoryEntriesForImport", new[]
		{
			new DirectoryEntryForImport { DisplayName = "Ann", Path = "CN=Ann,OU=Sales,OU=East,DC=contoso,DC=test" },
			new DirectoryEntryForImport { DisplayName = "Bob", Path = "CN=Bob,ou=East,DC=contoso,DC=test" },
			new DirectoryEntryForImport { DisplayName = "Cy", Path = null! },
		});
		var controller = new ExchangeImportController(fakes.Provider, null!, new Keys<ExchangeImportController>(), new MemoryCache(new MemoryCacheOptions()));

		Assert.Equal(["Ann"], (await controller.GetADUsersForImport(3, "East/Sales", "Mailboxes")).Select(e => e.DisplayName));
		Assert.Equal(["Bob"], (await controller.GetADUsersForImport(3, "East", "Mailboxes")).Select(e => e.DisplayName));
		Assert.Equal(3, (await controller.GetADUsersForImport(3, "All", "Mailboxes")).Length);
		// Each filtered load asks the directory again; the unfiltered view reads the cached list.
		Assert.Equal(3, (await controller.GetADUsersForImportOrigin(3, "Mailboxes")).Length);
		Assert.Equal(3, fakes.Calls.Count(c => c.Name == "GetAllDirectoryEntriesForImport"));
		// No organization: nothing asked.
		Assert.Empty(await controller.GetADUsersForImport(0, "All", "Mailboxes"));

		DirectoryEntryForImportUi[] ann = [new() { DisplayName = "Ann" }];
		Assert.Equal((MessageType.Warning, "No one User was selected."), Outcome(await controller.ImportAdUsers(3, [], 1, 0)));
		fakes.On("ImportDirectoryEntries", -5);
		Assert.Equal((MessageType.Error, "Error.5"), Outcome(await controller.ImportAdUsers(3, ann, 1, 0)));
		fakes.Table["ImportDirectoryEntries"] = _ => throw new TimeoutException();
		Assert.Equal((MessageType.Error, "Error.ORGANIZATION_EXCHANGE_IMPORT"), Outcome(await controller.ImportAdUsers(3, ann, 1, 0)));
		fakes.On("ImportDirectoryEntries", 0);
		Assert.Equal((MessageType.Success, "Success.ORGANIZATION_EXCHANGE_IMPORT"), Outcome(await controller.ImportAdUsers(3, ann, 1, 0)));
		Assert.Equal(3, fakes.Calls.Count(c => c.Name == "ImportDirectoryEntries"));
	}

	private static (MessageType, string) Outcome(MessageEventArgs args) => (args.Type, args.Message);
}
