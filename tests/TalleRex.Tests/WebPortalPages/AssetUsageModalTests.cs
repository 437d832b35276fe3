using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset usage dialog (053): the rows shown are exported as they are, an export that comes back empty
/// shows "no data" instead of a download, and an asset the user may open leads to its edit page.</summary>
public class AssetUsageModalTests
{
	[Fact]
	public async Task AnEmptyExport_ShowsNoData_AndAnOpenAssetLeadsToItsPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var file = new byte[] { 1, 2 };
		var (assets, fake) = ControllerFake.Create<IAssetManagerAssetsController>((name, _) =>
			name == nameof(IAssetManagerAssetsController.GetAssetUsageExcel) ? Task.FromResult(file) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(assets);
		var rows = new[]
		{
			new AssetUsageUi { CustomerName = "Acme", AssetName = "Laptop-1", UserId = 8, AssetId = 31, HasAccess = true },
			new AssetUsageUi { CustomerName = "Zeta", AssetName = "Laptop-2", UserId = 9, AssetId = 32, HasAccess = false },
		};
		var cut = context.Render<AssetUsageModal>();
		await cut.InvokeAsync(() => cut.Instance.Show("Usage", "Assets of Laptop", "AssetsUsingType", () => Task.FromResult(rows)));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		Task Download() => cut.FindAll("button").Single(b => b.TextContent.Contains("Download")).ClickAsync(new());
		int Saves() => context.JSInterop.Invocations.Count(i => i.Identifier == "saveAsFile");

		await Download();
		cut.WaitForAssertion(() => Assert.Equal(1, Saves()));
		Assert.Equal(["Assets of Laptop", rows], fake.Calls[0].Args);

		file = [];
		await Download();
		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count));
		Assert.Equal(1, Saves());
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		Assert.Null(cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Laptop-2")).QuerySelector("a"));
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Laptop-1")).QuerySelector("a")!.ClickAsync(new());
		Assert.EndsWith("documentation/assets/edit/general?userId=8&id=31", context.Services.GetRequiredService<NavigationManager>().Uri, StringComparison.OrdinalIgnoreCase);
	}
}
