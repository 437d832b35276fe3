using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset categories of a section (part 053): a category that assets use cannot be deleted, a refused
/// delete shows its error and leaves the list unreloaded, and a category's name opens its edit page unless the
/// host handles the click.</summary>
public class AssetCategoriesTests
{
	[Fact]
	public async Task AUsedCategoryIsNotDeletable_ARefusalIsNoSuccess_AndTheNameOpensTheEditPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (categories, fake) = ControllerFake.Create<IAssetManagerCategoriesController>((name, _) => name switch
		{
			nameof(IAssetManagerCategoriesController.GetCategoriesForTable) => Task.FromResult(new[]
			{
				new AssetManagerCategoryForTableUi { Id = 1, Name = "Laptops", SectionName = "Hardware", AssetsCount = 2 },
				new AssetManagerCategoryForTableUi { Id = 2, Name = "Spare", SectionName = "Hardware", AssetsCount = 0 },
			}),
			nameof(IAssetManagerCategoriesController.DeleteCategory) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(categories);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<AssetCategories>(p => p.Add(x => x.Id, 3));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".fa-trash-alt").Count));
		Assert.Equal(3, fake.Calls[0].Args[0]);
		var deletes = cut.FindAll(".fa-trash-alt").Select(i => i.ParentElement!).ToList();
		Assert.Contains("disabled", deletes[0].ClassList);
		Assert.DoesNotContain("disabled", deletes[1].ClassList);

		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await deletes[1].ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal([2], fake.Calls.Single(c => c.Name == nameof(IAssetManagerCategoriesController.DeleteCategory)).Args));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
		Assert.Single(fake.Calls, c => c.Name == nameof(IAssetManagerCategoriesController.GetCategoriesForTable));

		await cut.FindAll("a").First(a => a.TextContent.Trim() == "Laptops").ClickAsync(new());
		Assert.Equal("http://localhost/settings/documentation/asset-manager/categories/edit?id=1", navigation.Uri);
	}
}
