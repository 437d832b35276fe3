/*
 * Shows the extensions linked to a PBX tenant, lets the user tick single rows or all of them, and
 * unlinks the ticked ones in one bulk call. OpenAsync resets the selection and rows, opens the
 * dialog, renders the loading state and then awaits LoadAsync, which fills _rows from the
 * controller. UnlinkSelectedAsync confirms using the selection count and sends the selected ids.
 * It then reports full or partial success, notifies OnChanged, reloads the rows and only then
 * empties the selection.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

/// <summary>
/// Lists extensions linked to a PBX tenant with multi-select and bulk unlink.
/// </summary>
public partial class LinkedExtensionsModalDialog : ComponentBase
{
  #region Parameters

  /// <summary>
  /// Identifier of the Voice package.
  /// </summary>
  [Parameter] public int PackageId { get; set; }

  /// <summary>
  /// Identifier of the tenant.
  /// </summary>
  [Parameter] public int PbxTenantId { get; set; }

  /// <summary>
  /// Raised when links change.
  /// </summary>
  [Parameter] public EventCallback OnChanged { get; set; }

  #endregion

  #region Dependency Injection

  [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
  [Inject] protected IJSRuntime JS { get; set; } = default!;

  #endregion

  #region Private data

  ModalDialog? _modal;
  readonly HashSet<int> _selected = new();
  PbxLinkedExtensionUi[]? _rows;
  bool _isLoading;
  bool _isBusy;

  /// <summary>
  /// True only for a non-empty list whose row count equals the selection count, e.g. 4 rows with 4
  /// ids selected; it assumes the selection holds only ids of current rows, which is why the
  /// selection is cleared after each reload.
  /// </summary>
  bool AllSelected => _rows is { Length: > 0 } && _selected.Count == _rows.Length;

  #endregion

  #region Public API

  public async Task OpenAsync()
  {
    _selected.Clear();
    _rows = null;
    _isLoading = true;

    if (_modal is not null)
    {
      await _modal.OpenDialog();
    }

    // Render the loading state before the fetch starts, since _rows is null and _isLoading is true
    // at this point.
    StateHasChanged();
    await LoadAsync();
  }

  #endregion

  #region Private methods

  async Task LoadAsync()
  {
    try
    {
      _rows = await VoicePbxController.GetLinkedExtensions(PackageId, PbxTenantId);
    }
    catch (Exception exc)
    {
      // After a failed load _rows becomes an empty array rather than staying null, so ToggleAll's
      // null check only means the rows have not been loaded yet.
      _rows = Array.Empty<PbxLinkedExtensionUi>();
      await ErrorHelper.ToastError(
          JS,
          exc,
          LocalizationHelper.Localize<LinkedExtensionsModalDialog>(this, "Error_LoadFailed"),
          5000);
    }
    finally
    {
      _isLoading = false;
      StateHasChanged();
    }
  }

  async Task CloseAsync()
  {
    if (_modal is not null)
    {
      await _modal.Close();
    }
  }

  void Toggle(int id, ChangeEventArgs e)
  {
    // Any value other than a boolean true, including null, removes the id.
    if (e.Value is bool isChecked && isChecked)
    {
      _selected.Add(id);
    }
    else
    {
      _selected.Remove(id);
    }
  }

  void ToggleAll(ChangeEventArgs e)
  {
    // Ignored until rows have been loaded.
    if (_rows is null)
    {
      return;
    }

    if (e.Value is bool isChecked && isChecked)
    {
      foreach (var row in _rows)
      {
        _selected.Add(row.RenvedorExtensionId);
      }
    }
    else
    {
      _selected.Clear();
    }
  }

  async Task UnlinkSelectedAsync()
  {
    if (_selected.Count == 0)
    {
      return;
    }

    var confirmed = await JsHelper.Confirm(
        JS,
        LocalizationHelper.LocalizeFormat<LinkedExtensionsModalDialog>(this, "Confirm_BulkUnlink", _selected.Count),
        iconClass: null);
    if (!confirmed)
    {
      return;
    }

    _isBusy = true;
    StateHasChanged();

    try
    {
      // Snapshot the ids so the request does not depend on later changes to the set.
      var ids    = _selected.ToArray();
      var result = await VoicePbxController.BulkUnlinkExtensions(PackageId, PbxTenantId, ids);

      if (result.Failures.Count == 0)
      {
        await JsHelper.ToastSuccess(
            JS,
            LocalizationHelper.LocalizeFormat<LinkedExtensionsModalDialog>(this, "Success_BulkUnlinked", result.SuccessCount),
            timeout: 5000);
      }
      else
      {
        // Only the first failure's reason is shown, together with the success and failure counts.
        var firstReason = result.Failures[0].Reason;
        await JsHelper.ToastError(
            JS,
            LocalizationHelper.LocalizeFormat<LinkedExtensionsModalDialog>(this, "Error_BulkUnlinkPartial",
                result.SuccessCount, result.Failures.Count, firstReason),
            timeout: 5000);
      }

      // Raised whether or not some of the unlinks failed.
      if (OnChanged.HasDelegate)
      {
        await OnChanged.InvokeAsync();
      }

      await LoadAsync();
      // Cleared after the reload. If the bulk call throws, this step is skipped and the selection
      // is kept.
      _selected.Clear();
    }
    catch (Exception exc)
    {
      // A failure here covers the whole request, so no per-extension counts are available and a
      // generic message is shown.
      await ErrorHelper.ToastError(
          JS,
          exc,
          LocalizationHelper.Localize<LinkedExtensionsModalDialog>(this, "Error_BulkUnlinkFailed"),
          5000);
    }
    finally
    {
      _isBusy = false;
      StateHasChanged();
    }
  }

  [Inject] private IconsService Icons { get; set; } = default!;

  #endregion
}
