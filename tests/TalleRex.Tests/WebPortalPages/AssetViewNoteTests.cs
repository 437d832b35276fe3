using System.Web;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An asset's note view (part 037): it leads back to the notes of the asset of the query, its edit link opens
/// the asset's note editor for this asset and note, and its details link opens the note by itself.</summary>
public class AssetViewNoteTests
{
	[Fact]
	public async Task LinksKeepTheAssetAndTheNote()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<NoteView>();
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/?userId=3&id=7&noteId=14");

		var cut = context.Render<AssetViewNote>();
		var view = cut.FindComponent<Stub<NoteView>>().Instance.Parameters;
		var details = context.Render(view.Get(x => x.LoadedHeaderContent)!).Find("a.asset-note-details-link").GetAttribute("href")!;

		Assert.Equal(14, view.Get(x => x.NoteId));
		Assert.Equal(("documentationassetmanager/asseteditnotes", "userId=3,id=7"), Link(view.Get(x => x.RedirectPage)!));
		Assert.Equal(("documentation/assets/edit/note", "userId=3,id=7,noteId=14"), Link(string.Format(view.Get(x => x.EditPage)!, 14)));
		Assert.Equal(("documentation/notes/view", "userId=3,noteId=14"), Link(details));
	}

	private static (string Path, string Query) Link(string url)
	{
		var query = HttpUtility.ParseQueryString(url[(url.IndexOf('?') + 1)..]);
		return (url[..url.IndexOf('?')].ToLowerInvariant(), string.Join(",", query.AllKeys.Select(k => k + "=" + query[k])));
	}
}
