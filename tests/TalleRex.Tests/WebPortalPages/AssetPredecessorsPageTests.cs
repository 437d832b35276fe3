using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An asset's predecessors (part 037): replacing the current asset with a listed predecessor, once confirmed,
/// sends that predecessor and opens the asset's general page.</summary>
public class AssetPredecessorsPageTests
{
	[Fact]
	public async Task AConfirmedReplaceSendsThatPredecessor_ThenOpensTheAsset()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocAccessController>((_, _) => Task.FromResult(true)).Controller);
		var (assets, fake) = ControllerFake.Create<IAssetManagerAssetsController>((name, _) => name switch
		{
			nameof(IAssetManagerAssetsController.GetAssetPredecessors) => Task.FromResult(new[]
			{
				new AssetManagerAssetPredecessorRow { Id = 41, Name = "Laptop 2024", CreatedAt = new DateTime(2024, 3, 1) },
				new AssetManagerAssetPredecessorRow { Id = 42, Name = "Laptop 2025", CreatedAt = new DateTime(2025, 3, 1) },
			}),
			nameof(IAssetManagerAssetsController.ReplaceCurrentAssetWithPredecessor) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(assets);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AssetDetailsHeader>();
		context.ComponentFactories.AddStub<AssetViewTabs>();
		context.ComponentFactories.AddStub<AssetEditor>();
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("documentation/assets/predecessors?userId=5&id=9");

		var cut = context.Render<Predecessors>();
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".asset-predecessors-action").Count));
		cut.FindAll("tr").First(r => r.TextContent.Contains("Laptop 2024")).QuerySelector(".asset-predecessors-action")!.Click();

		cut.WaitForAssertion(() => Assert.EndsWith("documentation/assets/edit/general?userId=5&id=9", navigation.Uri, StringComparison.OrdinalIgnoreCase));
		Assert.Equal([41], fake.Calls.Single(c => c.Name == nameof(IAssetManagerAssetsController.ReplaceCurrentAssetWithPredecessor)).Args);
	}
}
