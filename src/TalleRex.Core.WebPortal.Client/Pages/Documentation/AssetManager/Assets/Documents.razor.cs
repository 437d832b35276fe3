/*
 * Blazor page that loads one asset for its documentation view, with the user and asset ids taken
 * from the "userId" and "id" query parameters. On initialization it checks the user's asset policy
 * settings, then documentation access for that asset, and only then fetches the asset. The
 * loading, access, read-only and failure flags it sets are what the page's markup reads, and any
 * exception is shown as a toast through JS interop.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Documents
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int AssetId { get; set; }

    /// <summary>
    /// Starts true so the page shows its loading state before the first await finishes.
    /// </summary>
    private bool _isLoading = true;
    private AssetManagerAssetUi? _model;
    /// <summary>
    /// Becomes true only after all three steps succeed, so an early return leaves it false and the
    /// model null.
    /// </summary>
    private bool _hasAccess;
    private bool _readOnly;
    private bool _loadFailed;

    protected override Task OnInitializedAsync()
    {
        return LoadAsset();
    }

    private async Task LoadAsset()
    {
        _isLoading = true;
        _loadFailed = false;
        try
        {
            var assetPolicies = await Policies.GetAssetsPolicySettings(UserId);
            // Returning here still runs the finally block, so the page stops loading with no
            // access and no failure flag, unlike the catch path.
            if (!assetPolicies.AssetsEnabled) return;

            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Asset, AssetId);
            if (!hasAccess) return;

            _model = await AssetManagerAssetsController.GetAsset(AssetId);
            // An inactive asset opens read-only, for example IsActive false gives _readOnly true.
            _readOnly = !_model.IsActive;
            _hasAccess = true;
        }
        catch (Exception ex)
        {
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Used by ErrorHelper.ToastError to show load errors in the browser.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private IDocumentationPoliciesController Policies { get; set; } = default!;

    [Inject]
    private Services.IconsService Icons { get; set; } = default!;

    [Inject]
    private IDocAccessController DocAccess { get; set; } = default!;

    [Inject]
    private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = default!;
}
