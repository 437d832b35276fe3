/*
 * Upgrades applications on an RDS server: the server model is loaded for the page's Identity at
 * initialization, then one app or the table's selected rows are upgraded. While upgrading, a
 * spinner is shown and the upgrading flag is set and rendered. Success toasts and reloads the
 * table; any failure toasts the error. The model must be loaded first, since upgrades dereference
 * its Id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

[Authorize]
[Layout(typeof(EditServerLayout))]
[Route("/settings/rds-servers/application-updates")]
public partial class Updates : EditBase
{
  private RdsServerUi? _model;
  private SimpleTable<ChocoApplicationUi>? _table;
  private bool _isUpgrading = false;

  [Inject] protected IRdsController RdsController { get; set; } = null!;
  [Inject] protected IJSRuntime JS { get; set; } = null!;
  [Inject] private IconsService Icon { get; set; } = null!;

  /// <summary>
  /// Only apps with a non-blank installed version that differs from Version qualify, e.g. installed
  /// "1.2" against "1.3"; the comparison is ordinal and case-sensitive.
  /// </summary>
  private static bool IsUpgradable(ChocoApplicationUi app)
  {
    return !string.IsNullOrWhiteSpace(app.InstalledVersion) && !app.InstalledVersion.Equals(app.Version);
  }

  private Task UpgradeApp(ChocoApplicationUi app) => UpgradeApps([app]);

  /// <summary>
  /// Without an Identity the model stays null.
  /// </summary>
  protected override async Task InitializeAsync()
  {
    if (Identity != null)
    {
      _model = await RdsController.GetRdsSrever(Identity.Value);
    }

    await base.InitializeAsync();
  }

  private async Task UpgradeSelectedApps()
  {
    if (_table is null) return;
    // Copies the current selection into a new array.
    await UpgradeApps([.. _table.Selected]);
  }

  private async Task UpgradeApps(params ChocoApplicationUi[] apps)
  {
    // An empty list returns before any spinner appears.
    if (!apps.Any()) return;

    var spinner = await JsHelper.ShowSpinner(JS);
    try
    {
      _isUpgrading = true;
      StateHasChanged();

      try
      {
        // Packages are upgraded one at a time; the first exception skips the rest, the success
        // toast and the refresh.
        foreach (var app in apps)
        {
          await Controller.UpgradeChocoPackageOnRdsServer(_model!.Id, app.PackageId);
        }

        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Updates>(this, "Message_UpgradeCustomApplicationsSuccess"), null, 5000);
        await RefreshTable();
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Updates>(this, "Message_UpgradeCustomApplicationsFailed"), 5000);
      }
      finally
      {
        _isUpgrading = false;
        StateHasChanged();
      }
    }
    finally
    {
      // Runs even if a toast throws; the spinner may be null.
      if (spinner != null)
        await spinner.DisposeAsync();
    }
  }

  private async Task RefreshTable()
  {
    if (_table is null) return;
    await _table.Reload();
  }
}
