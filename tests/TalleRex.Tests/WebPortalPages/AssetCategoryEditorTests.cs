using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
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

	/// <summary>The categories list's create button (in a section's page) opens the create page with the section; its
	/// save adds the category there and goes on to the new category's edit page.</summary>
	[Fact]
	public async Task TheCreatePageAddsTheCategoryToItsSectionAndOpensItsEditPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		(string?, int?) added = default;
		var (categories, fake) = ControllerFake.Create<IAssetManagerCategoriesController>((name, args) =>
		{
			// Read at the call: the page's model takes the next address's (empty) section once the save navigates on.
			var category = (AssetManagerCategoryUi)args[0]!;
			added = (category.Name, category.SectionId);
			return name == nameof(IAssetManagerCategoriesController.AddCategory) ? Task.FromResult(7) : throw new InvalidOperationException(name);
		});
		context.Services.AddSingleton(categories);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("settings/documentation/asset-manager/categories/create?sectionId=5");

		var cut = context.Render<Create>();
		cut.Find("input[type=text]").Change("Laptops");
		cut.FindAll("button").First(b => b.QuerySelector(".submit-button-label-default")?.TextContent.Trim() == "SaveChanges").Click();

		cut.WaitForAssertion(() => Assert.Equal("http://localhost/settings/documentation/asset-manager/categories/edit?id=7", navigation.Uri));
		Assert.Single(fake.Calls);
		Assert.Equal(("Laptops", (int?)5), added);
	}
}
