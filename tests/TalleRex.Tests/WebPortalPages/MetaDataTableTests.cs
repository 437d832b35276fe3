using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An asset type property's list values (053): a value already in the list is refused with an error, a
/// new one is added last, and dragging a row onto another moves it there, the list handed back in its new order.</summary>
public class MetaDataTableTests
{
	[Fact]
	public async Task ADuplicateIsRefused_ANewValueGoesLast_AndADraggedRowTakesItsTargetsPlace()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var value = new MetaDataTableUi { MetaDataRows = [new EditMetaDataRowUi { CurrentValue = "Red", Order = 0 }, new EditMetaDataRowUi { CurrentValue = "Blue", Order = 1 }] };
		var published = new List<string[]>();
		var cut = context.Render<MetaDataTable>(p => p.Add(x => x.Value, value).Add(x => x.ValueChanged, (MetaDataTableUi v) => published.Add(v.Items)));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var add = () => cut.FindAll("button").Single(b => b.TextContent.Contains("Add"));

		cut.Find(".d-flex input").Change("Red");
		await add().ClickAsync(new());
		Assert.Empty(published);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		cut.Find(".d-flex input").Change("Green");
		await add().ClickAsync(new());
		Assert.Equal(["Red", "Blue", "Green"], published.Last());

		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Green")).DragStartAsync(new());
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Red")).DropAsync(new());
		Assert.Equal(["Green", "Red", "Blue"], published.Last());
	}
}
