/*
 * Loads one archived asset, chosen by the "id" query value, when the page initializes, and splits
 * its tags into three dropdown item arrays for organisation users, devices and locations.
 */
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/assets/deleted-asset")]
public partial class DeletedAsset : ComponentBase
{
    /// <summary>
    /// These arrays start empty so the page can render before loading finishes, or if the fetch
    /// fails.
    /// </summary>
    private Select2Item[] _devicesTags = [];
    private Select2Item[] _locationTags = [];
    private Select2Item[] _orgUsersTags = [];
    private AssetViewTab _activeTab = AssetViewTab.General;
    private bool _isLoading;
    private ArchivedAssetInfoUi _model = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Inject]
    private IArchivedAssetsController ArchivedAssetsController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        try
        {
            // A missing or non-numeric "id" query value leaves Id at 0, which is passed on
            // unchanged.
            _model = await ArchivedAssetsController.GetArchivedAsset(Id);

            _orgUsersTags = GetTags(DocTagType.OrgUser);
            _devicesTags = GetTags(DocTagType.Device);
            _locationTags = GetTags(DocTagType.Location);
        }
        finally
        {
            // Clearing the flag in finally ends the loading state even when the fetch throws; the
            // exception still propagates and the tag arrays stay empty.
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Requires _model to be loaded; keeps tag order, uses the id as text and turns a null name
    /// into empty text.
    /// </summary>
    private Select2Item[] GetTags(DocTagType type)
    {
        return _model.Tags
            .Where(x => x.Type == type)
            .Select(x => new Select2Item(
                x.Id.ToString(),
                x.Name ?? string.Empty))
            .ToArray();
    }
}
