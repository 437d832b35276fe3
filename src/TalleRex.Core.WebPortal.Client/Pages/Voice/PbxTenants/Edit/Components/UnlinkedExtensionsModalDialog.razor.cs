/*
 * Drives a modal that lists a PBX tenant's unlinked extensions and lets the user link or delete
 * them in bulk. OpenAsync resets all per-session state, shows the dialog and calls LoadAsync,
 * which fetches the extension rows and the organization users side by side. Checkbox handlers fill
 * _selected, and the per-row pickers fill _sipPicks. ResolveLinkAccountId combines a row's
 * auto-match with those picks to decide which account it links to. After each bulk call the parent
 * is notified through OnChanged, the lists are reloaded, and the selection and picks are cleared.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

/// <summary>
/// Bulk-link / bulk-delete modal for unlinked Renvedor extensions of a PBX tenant. Auto-matched
/// rows link to their matched account; SIP/Static rows expose a dropdown of the package's
/// organization users to pick the account to link.
/// </summary>
public partial class UnlinkedExtensionsModalDialog : ComponentBase
{
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int PbxTenantId { get; set; }
    [Parameter] public EventCallback OnChanged { get; set; }
    [Inject] protected IJSRuntime JS { get; set; } = default!;
    [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;

    private ModalDialog? _modal;
    /// <summary>
    /// Null means the rows are not loaded yet. After a failed load it is set to an empty array
    /// instead.
    /// </summary>
    private PbxUnlinkedExtensionUi[]? _rows;
    private PbxUserPickerUi[] _orgUsers = [];
    private readonly HashSet<int> _selected = [];
    /// <summary>
    /// Maps an extension ID to the account chosen in its picker. It only ever holds positive
    /// account IDs.
    /// </summary>
    private readonly Dictionary<int, int> _sipPicks = new();
    private bool _isLoading;
    private bool _isBusy;

    /// <summary>
    /// Needs at least one row. With zero rows the header checkbox stays unchecked, even though 0 ==
    /// 0.
    /// </summary>
    private bool AllSelected => _rows is { Length: > 0 } && _selected.Count == _rows.Length;

    /// <summary>
    /// Counts only the selected rows that can actually be linked. For example, with three rows
    /// selected (one auto-matched, one picker row with a pick and one without), the result is 2.
    /// </summary>
    private int SelectedLinkableCount
    {
        get
        {
            if (_rows is null) return 0;
            var result = 0;
            foreach (var r in _rows)
            {
                if (!_selected.Contains(r.RenvedorExtensionId)) continue;
                if (ResolveLinkAccountId(r) > 0) result++;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns 0 when no account is resolved. Auto-matched rows are expected to carry
    /// MatchedAccountId, because .Value throws on a null value.
    /// </summary>
    private int ResolveLinkAccountId(PbxUnlinkedExtensionUi row)
    {
        if (row.IsAutoMatched) return row.MatchedAccountId!.Value;
        return _sipPicks.TryGetValue(row.RenvedorExtensionId, out var pick) ? pick : 0;
    }

    public async Task OpenAsync()
    {
        // Clears the previous session's selection and picks, so stale IDs cannot be submitted
        // against freshly loaded rows.
        _selected.Clear();
        _sipPicks.Clear();
        _rows = null;
        _orgUsers = [];
        _isLoading = true;
        if (_modal is not null)
        {
            await _modal.OpenDialog();
        }
        // Renders the loading state before the awaited fetch begins.
        StateHasChanged();
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        try
        {
            // Both endpoints hit the same package — fire them concurrently to halve the
            // perceived load time when the dialog opens.
            var rowsTask = VoicePbxController.GetUnlinkedExtensions(PackageId, PbxTenantId);
            var usersTask = VoicePbxController.GetTenantOrgUsers(PackageId, PbxTenantId);
            // Both tasks have already started, so awaiting them one after the other still lets
            // them overlap.
            _rows = await rowsTask;
            _orgUsers = await usersTask;
        }
        catch (Exception ex)
        {
            // Empty arrays make the view show an empty list instead of staying in the loading
            // state.
            _rows = Array.Empty<PbxUnlinkedExtensionUi>();
            _orgUsers = Array.Empty<PbxUserPickerUi>();
            await ErrorHelper.ToastError(JS, ex, this.Localize("Error_LoadFailed"));
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task CloseAsync()
    {
        if (_modal is not null)
        {
            await _modal.Close();
        }
    }

    private void Toggle(int id, ChangeEventArgs e)
    {
        // A checked checkbox reports a boolean true. Any other value is treated as unchecked.
        if (e.Value is true)
        {
            _selected.Add(id);
        }
        else
        {
            _selected.Remove(id);
        }
    }

    private void ToggleAll(ChangeEventArgs e)
    {
        if (_rows is null) return;
        if (e.Value is true)
        {
            foreach (var row in _rows) _selected.Add(row.RenvedorExtensionId);
        }
        else
        {
            // Unchecking the header checkbox clears the whole selection, not just the visible
            // rows.
            _selected.Clear();
        }
    }

    private void OnSipPickerChanged(int renvedorExtensionId, ChangeEventArgs e)
    {
        // A blank option, unparsable text or a non-positive ID removes the pick. For example, "0"
        // removes it, which makes the row unlinkable again.
        if (e.Value is string s && int.TryParse(s, out var accountId) && accountId > 0)
        {
            _sipPicks[renvedorExtensionId] = accountId;
        }
        else
        {
            _sipPicks.Remove(renvedorExtensionId);
        }
    }

    private async Task LinkSelectedAsync()
    {
        // Avoids a server call when none of the selected rows resolves to an account.
        if (_rows is null || SelectedLinkableCount == 0) return;
        // Selected rows without a resolved account are silently left out of the request, and they
        // stay selected only if the call fails.
        var requests = _rows
            .Where(r => _selected.Contains(r.RenvedorExtensionId))
            .Select(r => new { Row = r, AccountId = ResolveLinkAccountId(r) })
            .Where(x => x.AccountId > 0)
            .Select(x => new PbxExtensionLinkRequestUi
            {
                RenvedorExtensionId = x.Row.RenvedorExtensionId,
                AccountId = x.AccountId
            })
            .ToArray();
        if (requests.Length == 0) return;

        // Sets the busy flag and re-renders so the actions show as busy while the request is in
        // flight.
        _isBusy = true;
        StateHasChanged();
        try
        {
            var result = await VoicePbxController.BulkLinkExtensions(PackageId, PbxTenantId, requests);
            if (result.Failures.Count == 0)
            {
                await JsHelper.ToastSuccess(JS, this.LocalizeFormat("Success_BulkLinked", result.SuccessCount));
            }
            else
            {
                // On partial failure, only the first failure's reason appears in the toast, next
                // to the success and failure counts.
                await JsHelper.ToastError(JS, this.LocalizeFormat("Error_BulkLinkPartial", result.SuccessCount, result.Failures.Count, result.Failures[0].Reason));
            }
            if (OnChanged.HasDelegate) await OnChanged.InvokeAsync();
            // Reloads after notifying the parent so that linked extensions drop out of the list.
            // The selection is cleared only after a call that did not throw.
            await LoadAsync();
            _selected.Clear();
            _sipPicks.Clear();
        }
        catch (Exception ex)
        {
            // On an exception the selection and picks are kept, so the user can retry.
            await ErrorHelper.ToastError(JS, ex, this.Localize("Error_BulkLinkFailed"));
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }
    }

    private async Task DeleteSelectedAsync()
    {
        // Deletion does not need a resolved account, so every selected row is included, even
        // unlinkable ones.
        if (_selected.Count == 0) return;
        // The confirmation count is the number of selected IDs, and that is the same set sent in
        // the request.
        var confirm = await JsHelper.Confirm(JS, this.LocalizeFormat("Confirm_BulkDelete", _selected.Count));
        if (!confirm) return;

        _isBusy = true;
        StateHasChanged();
        try
        {
            var ids = _selected.ToArray();
            var result = await VoicePbxController.BulkDeleteExtensions(PackageId, PbxTenantId, ids);
            if (result.Failures.Count == 0)
            {
                await JsHelper.ToastSuccess(JS, this.LocalizeFormat("Success_BulkDeleted", result.SuccessCount));
            }
            else
            {
                await JsHelper.ToastError(JS, this.LocalizeFormat("Error_BulkDeletePartial", result.SuccessCount, result.Failures.Count, result.Failures[0].Reason));
            }
            if (OnChanged.HasDelegate) await OnChanged.InvokeAsync();
            // Deleted extensions drop out of the reloaded list, and the selection is reset for the
            // remaining rows.
            await LoadAsync();
            _selected.Clear();
            _sipPicks.Clear();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, this.Localize("Error_BulkDeleteFailed"));
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }
    }
}
