using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset types of an asset manager category (053): a type that assets still use can't be deleted, an
/// unused one is deleted once confirmed.</summary>
public class AssetTypesListTests
{
	[Fact]
	public async Task OnlyAnUnusedTypeCanBeDeleted()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (types, fake) = ControllerFake.Create<IAssetManagerAssetTypesController>((name, _) => name switch
		{
			nameof(IAssetManagerAssetTypesController.GetAssetTypesForTable) => Task.FromResult(new[]
			{
				new AssetManagerAssetTypeForTableUi { Id = 1, Name = "Laptop", CategoryName = "Hardware", AssetsCount = 3 },
				new AssetManagerAssetTypeForTableUi { Id = 2, Name = "Printer", CategoryName = "Hardware", AssetsCount = 0 },
			}),
			nameof(IAssetManagerAssetTypesController.DeleteAssetType) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(types);
		context.Services.AddSingleton(ControllerFake.Create<IAssetManagerAssetsController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<AssetTypesList>(p => p.Add(x => x.Id, 6));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		AngleSharp.Dom.IElement Trash(string type) => cut.FindAll("tbody tr").First(r => r.TextContent.Contains(type)).QuerySelector("a[title=DeleteAssetType]")!;

		Assert.Contains("disabled", Trash("Laptop").ClassList);
		Trash("Laptop").Click();
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IAssetManagerAssetTypesController.DeleteAssetType));

		Assert.DoesNotContain("disabled", Trash("Printer").ClassList);
		Trash("Printer").Click();
		cut.WaitForAssertion(() => Assert.Equal(new object?[] { 2 }, fake.Calls.Single(c => c.Name == nameof(IAssetManagerAssetTypesController.DeleteAssetType)).Args));
	}
}
