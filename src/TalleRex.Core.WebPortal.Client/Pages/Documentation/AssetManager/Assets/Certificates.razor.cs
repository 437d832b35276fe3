/*
 * Checks whether the user may see documentation for the asset named by the query-string id, and
 * keeps loading and failure flags for the page's markup to read. Initialization runs the access
 * check once; an exception is shown as a toast and marks the load as failed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
public partial class Certificates
{
    /// <summary>
    /// Stays false both on denial and on error, so _loadFailed is what tells the two apart.
    /// </summary>
    private bool _hasAccess;
    private bool _loadFailed;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int AssetId { get; set; }

    protected override Task OnInitializedAsync()
    {
        return LoadAccess();
    }

    private async Task LoadAccess()
    {
        _isLoading = true;
        // Cleared first so a repeated call does not keep an earlier failure.
        _loadFailed = false;
        try
        {
            _hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Asset, AssetId);
        }
        catch (Exception ex)
        {
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // In finally so the flag drops even when the check throws.
            _isLoading = false;
        }
    }

    [Inject]
    private IconsService Icons { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private TalleRex.Core.WebPortal.Controllers.Documentation.IDocAccessController DocAccess { get; set; }
    /// <summary>
    /// Starts true so the page reads as loading before the first check finishes.
    /// </summary>
    private bool _isLoading = true;
}
