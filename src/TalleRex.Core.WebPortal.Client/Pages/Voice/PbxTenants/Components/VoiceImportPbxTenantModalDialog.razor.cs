#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Components;

/// <summary>
/// Lists the PBX tenants of the Voice package that can be imported (GetImportablePbxTenants) and
/// imports the one chosen; the PBX tenants page opens it and reloads on OnImported.
/// </summary>
public partial class VoiceImportPbxTenantModalDialog : ComponentBase
{
  /// <summary>
  /// Identifier of the Voice package.
  /// </summary>
  [Parameter] public int PackageId { get; set; }

  /// <summary>
  /// Raised after a tenant was imported.
  /// </summary>
  [Parameter] public EventCallback OnImported { get; set; }

  [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
  [Inject] protected IJSRuntime JS { get; set; } = default!;

  ModalDialog? _modal;
  PbxTenantUi[]? _tenants;
  bool _isBusy;

  public async Task OpenDialog()
  {
    // The list is read again on every opening: a tenant imported earlier is no longer offered.
    _tenants = null;
    _isBusy = false;

    if (_modal is not null)
    {
      await _modal.OpenDialog();
    }

    try
    {
      _tenants = await VoicePbxController.GetImportablePbxTenants(PackageId);
    }
    catch (Exception exc)
    {
      _tenants = [];
      await ErrorHelper.ToastError(JS, exc, null, 5000);
    }

    StateHasChanged();
  }

  async Task CloseAsync()
  {
    if (_modal is not null)
    {
      await _modal.Close();
    }
  }

  async Task ImportAsync(PbxTenantUi tenant)
  {
    _isBusy = true;
    StateHasChanged();

    try
    {
      await VoicePbxController.ImportPbxTenant(PackageId, tenant.TenantCode);
      await JsHelper.ToastSuccess(JS);

      if (OnImported.HasDelegate)
      {
        await OnImported.InvokeAsync();
      }

      await CloseAsync();
    }
    catch (Exception exc)
    {
      await ErrorHelper.ToastError(JS, exc, null, 5000);
    }
    finally
    {
      _isBusy = false;
      StateHasChanged();
    }
  }
}
