/*
 * Drives a modal for assigning one of a package's free RDS servers to an organization item.
 * OpenDialog first loads the free servers into dropdown items, then shows the modal. DoSubmit
 * sends the chosen server id, toasts the result, notifies the parent through OnServerAdded and
 * closes the modal. Load and assign failures become localized error toasts. While _modal is null,
 * opening and closing do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Servers.Components
{
    public partial class AddServerModalDialog : ComponentBase
    {
        [Inject] private Client.Services.IconsService Icons { get; set; } = null!;
        [Inject] protected IRdsController Controller { get; set; } = null!;
        [Inject] protected IJSRuntime JS { get; set; } = null!;
        
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public int PackageId { get; set; }
        [Parameter] public EventCallback OnServerAdded { get; set; }

        private bool _isLoading = true;
        private int? _selectedServer;
        private IReadOnlyList<DropdownSelectorItem<int?>> RdsServers { get; set; } = Array.Empty<DropdownSelectorItem<int?>>();

        private ModalDialog? _modal;

        public async Task OpenDialog()
        {
            if (_modal is not null)
            {
                // Loading before showing means each opening lists the servers that are currently
                // free and starts with no selection.
                await LoadData();
                await _modal.OpenDialog();
            }
        }

        private async Task LoadData()
        {
            _isLoading = true;
            // Clears any earlier pick, so a server chosen in a previous opening cannot be
            // submitted.
            _selectedServer = null;

            try
            {
                var servers = await Controller.GetFreeRdsServers(PackageId);
                RdsServers = servers.Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name)).ToArray();
            }
            catch (Exception ex)
            {
                // On failure the dropdown is left empty rather than showing the previous list.
                RdsServers = Array.Empty<DropdownSelectorItem<int?>>();

                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ERROR.RDSSERVERS_NOT_LOADED"));
            }
            finally
            {
                _isLoading = false;
                // Runs on both success and failure, so the loading state always ends and the view
                // re-renders.
                StateHasChanged();
            }
        }

        private async Task DoSubmit()
        {
            try
            {
                // The spinner is disposed when the try block exits, so it is gone before an error
                // toast appears.
                await using var spinner = await JsHelper.ShowSpinner(JS);

                    await Controller.AddRdsServerToOrganization(
                        OrgItemId,
                        PackageId,
                        _selectedServer!.Value);

                    await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SUCCESS.RDSSERVER_ASSIGNED"));

                    if (OnServerAdded.HasDelegate)
                        await OnServerAdded.InvokeAsync();

                    // The dialog closes only after a successful assignment; on any failure it
                    // stays open.
                    await CloseDialog();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ERROR.RDSSERVER_NOT_ASSIGNED"));
            }
        }

        private async Task CloseDialog()
        {
            if (_modal is not null)
                await _modal.Close();
        }
    }
}
