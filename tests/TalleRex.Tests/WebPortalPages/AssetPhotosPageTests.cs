using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An asset's photos tab (part 037): a failed load offers a retry; the asset's photo album is asked for
/// (and its gallery shown) only when the user has documentation access to the asset, and otherwise the no-access
/// notice shows.</summary>
public class AssetPhotosPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task AFailedLoadOffersARetry_AndTheAlbumNeedsAccess(bool hasAccess)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var attempts = 0;
		var (access, accessFake) = ControllerFake.Create<IDocAccessController>((name, _) =>
			name != nameof(IDocAccessController.HasDocumentationAccess) ? throw new InvalidOperationException(name)
			: ++attempts == 1 ? Task.FromException<bool>(new HttpRequestException("down")) : Task.FromResult(hasAccess));
		var album = new DocGalleryAlbum { Id = 40, Name = "Asset 12" };
		var (gallery, galleryFake) = ControllerFake.Create<IDocGalleryController>((name, _) =>
			name == nameof(IDocGalleryController.GetSystemAlbumByType) ? Task.FromResult<DocGalleryAlbum?>(album) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(access);
		context.Services.AddSingleton(gallery);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AssetDetailsHeader>();
		context.ComponentFactories.AddStub<AssetViewTabs>();
		context.ComponentFactories.AddStub<ImagesPaged>();
		context.ComponentFactories.AddStub<HasNoAccess>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=3&id=12");

		var cut = context.Render<Photos>();
		cut.WaitForAssertion(() => Assert.Contains("LoadFailed", cut.Markup));
		Assert.Empty(galleryFake.Calls);
		await cut.Find(".asset-photos-state button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.DoesNotContain("LoadFailed", cut.Markup));
		Assert.Equal([DocItemType.Asset, 12], accessFake.Calls[1].Args);
		if (!hasAccess)
		{
			Assert.Single(cut.FindComponents<Stub<HasNoAccess>>());
			Assert.Empty(galleryFake.Calls);
			return;
		}
		Assert.Equal([3, GalleryAlbumTypeUi.Assets, 12], Assert.Single(galleryFake.Calls).Args);
		Assert.Same(album, cut.FindComponent<Stub<ImagesPaged>>().Instance.Parameters.Get(x => x.Album));
	}
}
