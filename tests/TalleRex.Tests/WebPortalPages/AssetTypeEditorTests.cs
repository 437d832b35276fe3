using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset type editor (053): under a category that requires documentation, the type's "require
/// documentation upload" is turned on and locked; under another category it stays as the type has it and free.</summary>
public class AssetTypeEditorTests
{
	[Theory]
	[InlineData(true, true, true)]
	[InlineData(false, false, false)]
	public async Task TheCategorysDocumentationRule_ForcesAndLocksTheTypesFlag(bool categoryRequires, bool expectedFlag, bool expectedLocked)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (categories, fake) = ControllerFake.Create<IAssetManagerCategoriesController>((name, _) => name switch
		{
			nameof(IAssetManagerCategoriesController.GetCategory) => Task.FromResult<AssetManagerCategoryUi?>(new AssetManagerCategoryUi { Id = 9, RequireDocumentationUpload = categoryRequires }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(categories);
		context.ComponentFactories.AddStub<AssetSections>();
		var model = new AssetManagerAssetTypeUi { Id = 4, Name = "Laptop", CategoryId = 9, RequireDocumentationUpload = false };

		var cut = context.Render<AssetTypeEditor>(p => p.Add(x => x.Model, model));

		cut.WaitForAssertion(() => Assert.Equal(9, (int)Assert.Single(fake.Calls).Args[0]!));
		var checkbox = cut.Find("input[type=checkbox]");
		Assert.Equal(expectedFlag, model.RequireDocumentationUpload);
		Assert.Equal(expectedFlag, checkbox.HasAttribute("checked"));
		Assert.Equal(expectedLocked, checkbox.HasAttribute("disabled"));
	}
}
