using TalleRex.Core.WebPortal.Server.Controllers.AssetManager;
using TalleRex.EnterpriseServer.Base.AssetManager;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An asset type opened for editing gets one rename row per drop-down value, in the values' order,
/// and a save sends only the values renamed (none: no rename call).
/// </summary>
public class AssetManagerAssetTypesControllerTests
{
	[Fact]
	public async Task Drop_down_values_become_rename_rows_and_only_renamed_ones_are_sent()
	{
		var fakes = new OrganizationServiceFakes().On("GetAssetType", new AssetManagerAssetType
		{
			Id = 2, Name = "Laptop",
			Properties =
			[
				new() { Id = 5, Name = "Colour", DropDownMetaData = new DropDownMetaData { Items = ["Red", "Green", "Blue"] } },
				new() { Id = 6, Name = "Serial" },
			],
		});
		var controller = new AssetManagerAssetTypesController(fakes.Provider, null!);

		var type = await controller.GetAssetType(2);
		var rows = type.Properties[0].DropDownMetaData!.MetaDataRows;
		Assert.Equal([(5, "Red", 0), (5, "Green", 1), (5, "Blue", 2)], rows.Select(r => (r.PropertyId, r.CurrentValue, r.Order)));
		Assert.All(rows, r => Assert.Equal(r.InitialValue, r.CurrentValue));
		Assert.Null(type.Properties[1].DropDownMetaData);

		// Unchanged: the type is saved, nothing renamed.
		await controller.UpdateAssetType(type);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "RenamePropertyMetaData");

		rows[1].CurrentValue = "Lime";
		await controller.UpdateAssetType(type);
		var rename = Assert.Single((List<RenamePropertyMetaData>)fakes.ArgsOf("RenamePropertyMetaData")[0]);
		Assert.Equal((5, "Green", "Lime", 1), (rename.PropertyId, rename.OldValue, rename.NewValue, rename.Order));
	}
}
