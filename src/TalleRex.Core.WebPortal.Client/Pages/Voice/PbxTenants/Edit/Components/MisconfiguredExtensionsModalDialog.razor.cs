/*
 * Code-behind for a modal dialog that lists misconfigured extensions for the given package and PBX
 * tenant. OpenAsync clears earlier rows, opens the dialog, re-renders, then calls LoadAsync, which
 * fetches rows from the voice PBX controller. Issue types are turned into localized labels, with a
 * raw fallback.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

public partial class MisconfiguredExtensionsModalDialog
{
    // ── Parameters ────────────────────────────────────────────────────────────

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int PbxTenantId { get; set; }

    // ── Services ──────────────────────────────────────────────────────────────

    [Inject]
    protected IVoicePbxController VoicePbxController { get; set; }

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    // ── State ─────────────────────────────────────────────────────────────────

    private ModalDialog _modal;
    /// <summary>
    /// Null until a load finishes; an empty array after a failed load.
    /// </summary>
    private PbxMisconfiguredExtensionUi[] _rows;
    private bool _isLoading;

    // ── Public API ────────────────────────────────────────────────────────────

    public async Task OpenAsync()
    {
        // Cleared first so rows from an earlier open are not kept while the new load runs.
        _rows = null;
        _isLoading = true;
        // When the dialog reference is not set yet, opening is skipped but loading still runs.
        if (_modal is not null)
            await _modal.OpenDialog();

        StateHasChanged();
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        StateHasChanged();
        try
        {
            _rows = await VoicePbxController.GetMisconfiguredExtensions(PackageId, PbxTenantId);
        }
        catch (Exception ex)
        {
            // Any failure leaves an empty array rather than null, and the error is shown as a
            // toast.
            _rows = Array.Empty<PbxMisconfiguredExtensionUi>();
            await ErrorHelper.ToastError(JS, ex, this.Localize("Error_LoadFailed"), 5000);
        }
        finally
        {
            // Runs on success and on failure, so the loading state always ends.
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task CloseAsync()
    {
        if (_modal is not null)
            await _modal.Close();
    }

    /// <summary>
    /// Issue types without a mapping fall back to the enum member's name.
    /// </summary>
    private string LocalizeIssueType(PbxMisconfigurationIssueTypeUi t) => t switch
    {
        PbxMisconfigurationIssueTypeUi.OutboundCallerIdMismatch => this.Localize("IssueType_OutboundCallerIdMismatch"),
        PbxMisconfigurationIssueTypeUi.CallerIdDidNotInTenant => this.Localize("IssueType_DidNotInTenant"),
        PbxMisconfigurationIssueTypeUi.CallerIdDidNotRoutedToThisExtension => this.Localize("IssueType_DidNotRoutedHere"),
        _ => t.ToString()
    };
}
