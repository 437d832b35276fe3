using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories.Components;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset manager's category editor (053): a save goes on to the address that the page's save hands back,
/// while "save and exit" returns to the section that owns the category.</summary>
public class AssetCategoryEditorTests
{
	[Theory]
	[InlineData("SaveChanges", "documentation/assetmanager/categories/edit?id=12")]
	[InlineData("SaveAndExit", "settings/documentation/asset-manager/sections/edit?id=5")]
	public async Task SavingGoesToTheSavedAddress_SaveAndExitToTheSection(string button, string target)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		int saves = 0;

		var cut = context.Render<CategoryEditor>(p => p
			.Add(x => x.Model, new AssetManagerCategoryUi { Id = 12, Name = "Laptops", SectionId = 5 })
			.Add(x => x.IsCreation, false)
			.Add(x => x.OnSave, () => { saves++; return Task.FromResult("documentation/assetmanager/categories/edit?id=12"); }));
		cut.FindAll("button").First(b => b.QuerySelector(".submit-button-label-default")?.TextContent.Trim() == button).Click();

		cut.WaitForAssertion(() => Assert.EndsWith(target, navigation.Uri, StringComparison.OrdinalIgnoreCase));
		Assert.Equal(1, saves);
	}
}
