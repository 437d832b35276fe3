using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The photo gallery's bulk actions (053): the role picks the tags offered, as in the tags input (customers tag
/// their organization's assets, everyone else tags peers).</summary>
public class PhotoGalleryImagesActionsTests
{
	[Theory]
	[InlineData(UserRoleUi.Customer, "AddAssetsTag", "AddPeersTag")]
	[InlineData(UserRoleUi.Reseller, "AddPeersTag", "AddAssetsTag")]
	public async Task TheRole_PicksTheTagActions(UserRoleUi role, string offered, string notOffered)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { Role = role })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocGalleryController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<ImagesActions>(p => p
			.Add(x => x.UserRole, role)
			.Add(x => x.UserId, 1)
			.Add(x => x.AlbumId, 1L)
			.Add(x => x.SelectedIds, new[] { 1 }));
		cut.WaitForAssertion(() => Assert.False(cut.Find(".dropdown-selector-trigger").HasAttribute("disabled")));
		cut.Find(".dropdown-selector-trigger").Click();

		cut.WaitForAssertion(() => Assert.Contains(offered, cut.Markup));
		Assert.DoesNotContain(notOffered, cut.Markup);
		Assert.Contains("ChangeAlbum", cut.Markup);
	}
}
