/*
 * Code-behind for a page that lists packages on one RDS server and lets the user install, upgrade
 * or uninstall a single row or the table's selected rows. InitializeAsync loads the server model
 * first, and its Id is passed to every package call afterwards. Each action follows the same
 * steps: it returns at once on an empty list, shows a spinner and raises its busy flag, calls the
 * controller once per package in turn, then shows a toast and reloads the table. The flag is
 * cleared and the spinner disposed in finally blocks, whether the calls succeed or fail.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

[Authorize]
public partial class Browse : EditBase
{
    /// <summary>
    /// Stays null when Identity has no value; the action methods use `_model!.Id` and so rely on it
    /// having been loaded.
    /// </summary>
    private RdsServerUi? _model;
    /// <summary>
    /// Null until the table reference is assigned; every use checks for null, so actions before
    /// then do nothing.
    /// </summary>
    private SimpleTable<ChocoApplicationUi>? _table;
    [Inject] protected IRdsController RdsController { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] private IconsService Icon { get; set; } = null!;

    // --- Sets for row

    private static bool IsUpgradable(ChocoApplicationUi app) => !string.IsNullOrWhiteSpace(app.InstalledVersion) && !app.InstalledVersion.Equals(app.Version);

    private static bool IsInstalled(ChocoApplicationUi app) => !string.IsNullOrWhiteSpace(app.InstalledVersion);

    /// <summary>
    /// Exact complement of IsInstalled, so each row offers either install or uninstall, never both.
    /// </summary>
    private static bool IsNotInstalled(ChocoApplicationUi app) => string.IsNullOrWhiteSpace(app.InstalledVersion);

    /// <summary>
    /// The single-row actions pass one app into the params array and share the bulk code path.
    /// </summary>
    private Task UpgradeApp(ChocoApplicationUi app) => UpgradeApps(app);

    private Task UninstallApp(ChocoApplicationUi app) => UninstallApps( app);

    private Task InstallApp(ChocoApplicationUi app) => InstallApps(app);

    protected override async Task InitializeAsync()
    {
        // The server is loaded before base initialization runs.
        if (Identity.HasValue)
        {
            _model = await RdsController.GetRdsSrever(Identity.Value);
        }

        await base.InitializeAsync();
    }

    private async Task UpgradeSelectedApps()
    {
        if (_table is not null)
        {
            // The selection is copied into an array before any package call starts.
            await UpgradeApps(_table.Selected.ToArray());
        }
    }

    private async Task UninstallSelectedApps()
    {
        if (_table is not null)
        {
            await UninstallApps(_table.Selected.ToArray());
        }
    }

    private async Task InstallSelectedApps()
    {
        if (_table is not null)
        {
            await InstallApps(_table.Selected.ToArray());
        }
    }

    /// <summary>
    /// One flag per kind of operation, set only while that operation's calls are running.
    /// </summary>
    private bool _isInstalling;
    private bool _isUpgrading;
    private bool _isDeleting;

    private async Task UninstallApps(params ChocoApplicationUi[] apps)
    {
        if (!apps.Any())
        {
            return;
        }

        // Only uninstall asks for confirmation; declining exits before the spinner is shown.
        var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize<Browse>(this, "Message_ConfirmUninstall"));

        if (!confirmed)
        {
            return;
        }

        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            _isDeleting = true;
            // Re-renders so the busy state is visible before the first awaited server call.
            StateHasChanged();

            try
            {
                // Packages are handled one at a time; the first exception ends the loop, so later
                // packages are not attempted and earlier ones stay changed.
                foreach (var application in apps)
                {
                    await Controller.UninstallChocoPackageOnRdsServer(_model!.Id, application.PackageId);
                }

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Browse>(this, "Message_UninstallCustomApplicationsSuccess"), timeout: 5_000);
                // The table reloads only when every call succeeded; after a failure the error
                // toast is shown without a reload.
                await RefreshTable();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Browse>(this, "Message_UninstallCustomApplicationsFailed"), timeoutMs: 5_000);
            }
            finally
            {
                // Cleared in finally so the busy state cannot stay stuck after an error.
                _isDeleting = false;
                StateHasChanged();
            }
        }
        finally
        {
            // The outer finally disposes the spinner even if a toast call throws; ShowSpinner may
            // return null.
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }

    private async Task UpgradeApps(params ChocoApplicationUi[] apps)
    {
        if (!apps.Any())
        {
            return;
        }

        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            _isUpgrading = true;
            StateHasChanged();

            try
            {
                foreach (var application in apps)
                {
                    // Same sequence as uninstall, with no confirmation step.
                    await Controller.UpgradeChocoPackageOnRdsServer(_model!.Id, application.PackageId);
                }

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Browse>(this, "Message_UpgradeCustomApplicationsSuccess"), timeout: 5_000);
                await RefreshTable();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Browse>(this, "Message_UpgradeCustomApplicationsFailed"), timeoutMs: 5_000);
            }
            finally
            {
                _isUpgrading = false;
                StateHasChanged();
            }
        }
        finally
        {
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }

    private async Task InstallApps(params ChocoApplicationUi[] apps)
    {
        if (!apps.Any())
        {
            return;
        }

        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            _isInstalling = true;
            StateHasChanged();

            try
            {
                foreach (var application in apps)
                {
                    // Same sequence as uninstall, with no confirmation step.
                    await Controller.InstallChocoPackageOnRdsServer(_model!.Id, application.PackageId);
                }

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Browse>(this, "Message_InstallCustomApplicationsSuccess"), timeout: 5_000);
                await RefreshTable();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Browse>(this, "Message_InstallCustomApplicationsFailed"), timeoutMs: 5_000);
            }
            finally
            {
                _isInstalling = false;
                StateHasChanged();
            }
        }
        finally
        {
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }

    private async Task RefreshTable()
    {
        if (_table is not null)
        {
            // Reloads the table so the rows show their new installed versions.
            await _table.Reload();
        }
    }
}
