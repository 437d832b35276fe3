/*
 * Hosts the shared note editor for a note on an asset, taking the user, note and asset ids from
 * the userId, noteId and id query parameters. It gives the editor a redirect target pointing back
 * to the asset's notes tab. It also puts the asset tabs, with Notes active, into the editor's
 * header.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/assets/edit/note")]
public class AssetEditNote : ComponentBase
{
    /// <summary>
    /// A query value that is missing or not an integer leaves the property at 0, and 0 is passed on
    /// unchanged.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int AssetId { get; set; }

    /// <summary>
    /// Points to the same user's asset notes page, with the asset id as the Id query value.
    /// Invariant culture keeps the number's text independent of the user's culture.
    /// </summary>
    private string GetRedirectPage()
    {
        return UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditNotes, UserId, null, null, new QueryParams { { QueryParam.Id, AssetId.ToString(CultureInfo.InvariantCulture) } });
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "asset-note-edit-page");
        __builder.OpenComponent<NoteEdit>(3);
        __builder.AddComponentParameter(4, "UserId", UserId);
        __builder.AddComponentParameter(5, "NoteId", NoteId);
        __builder.AddComponentParameter(6, "RedirectPage", GetRedirectPage());
        __builder.AddComponentParameter(7, "PanelClass", "asset-note-edit-panel");
        __builder.AddComponentParameter(8, "ContentClass", "asset-note-edit-content");
        __builder.AddAttribute(9, "HeaderContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<AssetViewTabs>(10);
            __builder2.AddComponentParameter(11, "ActiveTab", AssetViewTab.Notes);
            __builder2.AddComponentParameter(12, "UserId", UserId);
            __builder2.AddComponentParameter(13, "AssetId", AssetId);
            __builder2.CloseComponent();
        }
        ));
        // The key combines all three ids. Changing any of them creates a new editor instance
        // instead of reusing the old one's loaded state.
        __builder.SetKey((UserId, AssetId, NoteId));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
