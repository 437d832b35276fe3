/*
 * Shows the applications installed on one RDS server and lets the user uninstall a single app or
 * the table's current selection. InitializeAsync loads the server into _model when Identity has a
 * value, then runs the base initialization. Both uninstall paths go through UninstallApps, which
 * asks for confirmation, shows a spinner and uninstalls each package in turn through Controller.
 * It then shows a toast with the result and reloads the table.
 */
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
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

[Authorize]
[Layout(typeof(EditServerLayout))]
[Route("/settings/rds-servers/installed-application")]
public partial class Installed : EditBase
{
    [Inject]
    protected IRdsController RdsController { get; set; }

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icon { get; set; }

    private RdsServerUi _model;
    private SimpleTable<ChocoApplicationUi> _table;
    private bool _isDeleting;

    private static bool IsInstalled(ChocoApplicationUi app)
    {
        // Null, empty or whitespace-only versions all count as not installed.
        return !string.IsNullOrWhiteSpace(app.InstalledVersion);
    }

    private Task UninstallApp(ChocoApplicationUi app)
    {
        return UninstallApps(app);
    }

    protected override async Task InitializeAsync()
    {
        if (Identity.HasValue)
        {
            var item = await RdsController.GetRdsSrever(Identity.Value);
            _model = item;
        }

        await base.InitializeAsync();
    }

    private async Task UninstallSelectedApps()
    {
        // The table reference stays null until the component has rendered it, so there is nothing
        // selected yet.
        if (_table == null)
        {
            return;
        }

        await UninstallApps(_table.Selected.ToArray());
    }

    private async Task UninstallApps(params ChocoApplicationUi[] apps)
    {
        // An empty selection returns before the confirmation dialog is shown.
        if (!apps.Any())
        {
            return;
        }

        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmUninstall"), null, false))
        {
            return;
        }

        await using var spinner = await JsHelper.ShowSpinner(JS, null, true);
        try
        {
            _isDeleting = true;
            // Re-renders immediately so the markup sees _isDeleting before the first awaited
            // uninstall.
            StateHasChanged();

            foreach (var app in apps)
            {
                // Packages are removed one at a time; a failure stops the loop, skips the success
                // toast and refresh, and leaves earlier uninstalls done.
                await Controller.UninstallChocoPackageOnRdsServer(_model.Id, app.PackageId);
            }

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_UninstallCustomApplicationsSuccess"), null, 5000);
            await RefreshTable();
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(JS, exc, LocalizationHelper.Localize(this, "Message_UninstallCustomApplicationsFailed"), 5000);
        }
        finally
        {
            // Runs on success and failure alike, so the deleting state never sticks.
            _isDeleting = false;
            StateHasChanged();
        }
    }

    private async Task RefreshTable()
    {
        if (_table != null)
        {
            await _table.Reload(true);
        }
    }
}
