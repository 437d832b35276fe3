/*
 * Code-behind for the page that edits one virtual server, chosen by the "id" query value. On
 * initialization it loads the server's info from the controller, builds the primary-group dropdown
 * and then decides whether the bind-to-primary controls are shown. The actions delete the selected
 * services, delete the whole server or save the model. Deleting services reloads the model and
 * reruns both helpers, while saving and deleting the server return to the list. Failures in
 * initialization and in each async action are caught and shown as an error toast.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualServers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/virtual-servers/edit")]
public partial class Edit : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IconsService IconsService { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    public IVirtualServersController VirtualServersController { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; } = 0;

    /// <summary>
    /// Null until loading succeeds and stays null if the load throws, in which case the helpers and
    /// actions skip their work.
    /// </summary>
    private VirtualServerInfoEntryUi? _model = null;

    private bool _isLoading = false;
    /// <summary>
    /// Set only in ToggleGroupControls and controls whether the bind-to-primary checkbox is shown.
    /// </summary>
    private bool _bindDistributionToPrimaryCheckboxVisible = false;

    private DropdownItem<int>[] _primaryDistributionGroups = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            _isLoading = true;
            // The spinner is disposed when the try block exits, whether it completes or throws,
            // before the finally runs.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            _model = await VirtualServersController.GetVirtualServerInfo(ServerId);

            // Must run before ToggleGroupControls, which reads the length of the dropdown array
            // built here.
            UpdatePrimaryDistributionGroupDropDown();

            ToggleGroupControls();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    #region Actions

    private async Task DeleteVirtualServices()
    {
        try
        {
            // The answer is stored and checked only after the selection is gathered, so nothing is
            // deleted unless the user confirms and at least one service is selected.
            bool confirmation = await JsHelper.Confirm(Js, this.Localize("ConfirmDeleteServices"));
            if (_model is null || _model.GroupedServices is null) return;

            List<int> serviceIds = new();

            foreach (var group in _model.GroupedServices)
            {
                // Groups with null or empty Services are skipped, and the selected IDs from every
                // other group go into one list.
                if (group.Services is { Count: > 0 })
                {
                    serviceIds.AddRange(group.Services.Where(x => x.Selected).Select(x => x.ServiceId));
                }
            }

            if (serviceIds.Any() && confirmation)
            {
                await VirtualServersController.DeleteVirtualServices(ServerId, serviceIds.ToArray());
                // Reloads the model so the dropdown and group controls are rebuilt from the
                // server's state after deletion.
                _model = await VirtualServersController.GetVirtualServerInfo(ServerId);

                UpdatePrimaryDistributionGroupDropDown();
                ToggleGroupControls();

                StateHasChanged();

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task DeleteVirtualServer()
    {
        // The confirmation comes before the spinner, so cancelling returns without any loading
        // state.
        if (await JsHelper.Confirm(Js, this.Localize("ConfirmDelete")) is false) return;

        try
        {
            _isLoading = true;
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            await VirtualServersController.DeleteVirtualServer(ServerId);
            await JsHelper.ToastSuccess(Js);

            // Runs only after both the delete and the toast complete, so an exception leaves the
            // user on this page.
            NavigateToVirtualServersList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// The server ID is formatted with the invariant culture so the query value does not depend on
    /// the client's culture.
    /// </summary>
    private void NavigateToAddVirtualServices() => NavigationManager.NavigateTo(
        UrlInfo.BuildUrl(Control.VirtualServers_AddServices, queryParams: 
        new()
        {
            { QueryParam.Servers_All_ServerId, ServerId.ToString(CultureInfo.InvariantCulture) },
        }));

    private void NavigateToVirtualServersList() => NavigationManager.NavigateTo(
        UrlInfo.BuildUrl(Control.VirtualServers_Index));

    private async Task UpdateVirtualServer()
    {
        try
        {
            _isLoading = true;
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            // With no loaded model the save is skipped, with no toast and no navigation.
            if (_model is not null)
            {
                await VirtualServersController.UpdateVirtualServer(_model);
                await JsHelper.ToastSuccess(Js);

                NavigateToVirtualServersList();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    #endregion

    #region Helpers

    private void ToggleGroupControls()
    {
        if (_model?.GroupedServices is null)
            return;

        // A length above 2 means the default entry plus at least two groups that have two or more
        // services each. For example, groups of 3, 2 and 1 services give [default, A, B], which
        // has length 3, so the checkbox shows when PrimaryGroupId is, say, 5. Groups of 3 and 1
        // give length 2, which hides it.
        _bindDistributionToPrimaryCheckboxVisible = _primaryDistributionGroups.Length > 2
            && _model.PrimaryGroupId > 0;

        if (_bindDistributionToPrimaryCheckboxVisible is false)
        {
            // When the checkbox is hidden, every group's BindDistributionToPrimary is cleared so a
            // later save does not send a flag the user can no longer see.
            foreach (var group in _model.GroupedServices)
            {
                group.BindDistributionToPrimary = false;
            }
        }

        StateHasChanged();
    }

    /// <summary>
    /// Builds the primary-group choices: the default group under key 0, then each group with two or
    /// more services, in model order. Rebuilt on load and after each reload of the model.
    /// </summary>
    private void UpdatePrimaryDistributionGroupDropDown()
    {
        List<DropdownItem<int>> distGroups =
        [
            new(0, this.Localize("DefaultGroupName")),
        ];

        if (_model?.GroupedServices is not null)
        {
            // Each entry's key is the group's GroupId, and GroupName is asserted non-null for the
            // groups kept here.
            distGroups.AddRange(_model.GroupedServices
                .Where(x => x.Services is { Count: > 1 })
                .Select(x => new DropdownItem<int>()
                {
                    Key = x.GroupId,
                    Label = x.GroupName!,
                }));
        }

        _primaryDistributionGroups = distGroups.ToArray();
    }

    #endregion
}
