using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Server.Controllers.Backup;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Backup and import: the content summary splits each entry's comma-joined values under its name,
/// a backup without locations is not started, and the importable types hang under one root
/// followed by the host header node.
/// </summary>
public class BackupControllerTests
{
	[Fact]
	public async Task The_summary_splits_values_a_backup_needs_locations_and_import_types_end_with_host_headers()
	{
		var summary = new KeyValueBunch();
		summary.Settings["Files"] = "a,b";
		summary.Settings["Databases"] = "db";
		var fakes = new OrganizationServiceFakes()
			.On("GetBackupContentSummary", summary)
			.On("GetImportableItemTypes", new List<ServiceProviderItemType> { new() { ItemTypeId = 12, DisplayName = "Web site" } });
		var controller = new BackupController(fakes.Provider, null!);

		// Each entry: its name and its values split at the commas.
		var items = (await controller.GetBackupContentSummary(1, 2, 3, 4)).Items;
		Assert.Equal([("Files", "a|b"), ("Databases", "db")], items.Select(i => (i.Name, string.Join('|', i.Values))));
		// No summary at all: an empty one.
		fakes.On("GetBackupContentSummary", null!);
		Assert.Empty((await controller.GetBackupContentSummary(1, 2, 3, 4)).Items);

		// A backup without locations asks nothing of the server.
		await controller.Backup(1, 2, 3, 4, new BackupEntryUi { BackupLocationsModel = null });
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "Backup");

		// The provider's types under the root, then the host header node.
		var root = await controller.GetImportableItemTypes(2);
		Assert.True(root.IsRootNode);
		Assert.Equal([("12", "Web site", false), ("+100", "HostHeader", true)], root.ChildItems.Select(n => (n.ItemTypeId, n.Text, n.IsHostHeaderNode)));
	}
}
