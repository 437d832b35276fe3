using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The photo album dialog (053): a new album is created linked to the item the gallery shows and reports
/// its new id; an existing album is updated under its own id and keeps its link untouched.</summary>
public class AlbumModalTests
{
	[Fact]
	public async Task ANewAlbumTakesTheLinkedItem_AndAnExistingOneIsUpdatedUnderItsId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (gallery, fake) = ControllerFake.Create<IDocGalleryController>((name, _) => name switch
		{
			nameof(IDocGalleryController.AddAlbum) => Task.FromResult(55L),
			nameof(IDocGalleryController.UpdateAlbum) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(gallery);
		context.ComponentFactories.AddStub<DocAccessItemsInput>();
		var reported = new List<long>();
		var cut = context.Render<AlbumModal>(p => p
			.Add(x => x.UserId, 3)
			.Add(x => x.LinkedItemType, DocTagType.Customer)
			.Add(x => x.LinkedItemId, 7)
			.Add(x => x.OnSuccess, (long id) => reported.Add(id))
			.Add(x => x.OnException, (Exception e) => throw e));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(null!));
		cut.Find(".modal-body input").Change("Office");
		await cut.Find(".modal-footer button").ClickAsync(new());
		var created = (DocGalleryAlbumEditionModel)fake.Calls.Single(c => c.Name == nameof(IDocGalleryController.AddAlbum)).Args[0]!;
		Assert.Equal(("Office", 3, (DocTagType?)DocTagType.Customer, (int?)7), (created.Name, created.UserId, created.LinkedItemType, created.LinkedItemId));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new DocGalleryAlbum { Id = 12, UserId = 3, Name = "Racks" }));
		await cut.Find(".modal-footer button").ClickAsync(new());
		var updated = (DocGalleryAlbumEditionModel)fake.Calls.Single(c => c.Name == nameof(IDocGalleryController.UpdateAlbum)).Args[0]!;
		Assert.Equal((12L, "Racks", (DocTagType?)null, (int?)null), (updated.Id, updated.Name, updated.LinkedItemType, updated.LinkedItemId));
		Assert.Equal([55L, 12L], reported);
	}
}
