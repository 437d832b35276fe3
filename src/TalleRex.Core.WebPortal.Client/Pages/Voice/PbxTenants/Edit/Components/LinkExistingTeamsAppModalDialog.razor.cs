/*
 * Collects a client ID and secret for an existing Teams app and sends them to the Voice PBX
 * controller to link the app to the given package and tenant. OpenAsync resets the shared form
 * model and state before showing the dialog. SubmitAsync validates the input and calls the
 * controller. Only when the returned compliance status is exactly "Compliant" does it report
 * success, raise OnLinked and close; any other status leaves the dialog open with the result kept
 * in _lastResult.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Voice;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

/// <summary>
/// Links an existing Teams enterprise app to a PBX tenant.
/// </summary>
public partial class LinkExistingTeamsAppModalDialog : ComponentBase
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
  /// Raised on successful link.
  /// </summary>
  [Parameter] public EventCallback<PbxTeamsAppUi> OnLinked { get; set; }

  #endregion

  #region Dependency Injection

  [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
  [Inject] protected IJSRuntime JS { get; set; } = default!;

  #endregion

  #region Private data

  /// <summary>
  /// Stays null until the dialog component is assigned; open and close calls are skipped while it
  /// is null.
  /// </summary>
  ModalDialog? _modal;

  /// <summary>
  /// One model instance is reused across openings, which is why OpenAsync blanks its fields each
  /// time.
  /// </summary>
  readonly PbxTeamsAppLinkRequestUi _model = new();

  bool _isBusy;
  PbxTeamsAppUi? _lastResult;

  #endregion

  #region Public API

  public async Task OpenAsync()
  {
    _model.ClientId     = string.Empty;
    _model.ClientSecret = string.Empty;
    _lastResult         = null;
    _isBusy             = false;

    if (_modal is not null)
    {
      await _modal.OpenDialog();
    }
  }

  #endregion

  #region Private methods

  async Task CloseAsync()
  {
    if (_modal is not null)
    {
      await _modal.Close();
    }
  }

  async Task SubmitAsync()
  {
    // A whitespace-only ID or secret counts as missing, so no request is sent and the busy state
    // is never set.
    if (string.IsNullOrWhiteSpace(_model.ClientId) || string.IsNullOrWhiteSpace(_model.ClientSecret))
    {
      await JsHelper.ToastError(JS, LocalizationHelper.Localize<LinkExistingTeamsAppModalDialog>(this, "Error_MissingFields"), timeout: 5000);
      return;
    }

    // Re-render before awaiting the call so the busy state shows during the request.
    _isBusy = true;
    StateHasChanged();

    try
    {
      _lastResult = await VoicePbxController.LinkExistingTeamsApp(PackageId, PbxTenantId, _model);

      // This is an ordinal, case-sensitive match, so a result such as "compliant" or
      // "NonCompliant" neither closes the dialog nor raises OnLinked.
      if (_lastResult.ComplianceStatus == "Compliant")
      {
        await JsHelper.ToastSuccess(
            JS,
            LocalizationHelper.Localize<LinkExistingTeamsAppModalDialog>(this, "Success_Linked"),
            timeout: 5000);

        if (OnLinked.HasDelegate)
        {
          await OnLinked.InvokeAsync(_lastResult);
        }

        await CloseAsync();
      }
    }
    catch (Exception exc)
    {
      await ErrorHelper.ToastError(JS, exc, null, 5000);
    }
    finally
    {
      // Runs after success, failure and non-compliant results alike, so the form is never left
      // busy.
      _isBusy = false;
      StateHasChanged();
    }
  }

  [Inject] private IconsService Icons { get; set; } = default!;

  #endregion
}
