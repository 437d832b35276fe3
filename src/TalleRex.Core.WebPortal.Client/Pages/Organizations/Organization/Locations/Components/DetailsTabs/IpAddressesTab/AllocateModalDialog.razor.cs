/*
 * Modal dialog for choosing IP addresses to allocate to a location. OpenDialog resets state, opens
 * the modal, then loads the allocatable addresses and groups them for dropdown selectors.
 * SubmitAsync validates the form, fills the model with the location identifiers, posts it, then
 * closes the dialog and notifies the parent. _isOpen and _loadVersion are shared by LoadData and
 * ClearModel, so a response that arrives after a reload or after closing is discarded.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using FormControls = TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab;

public partial class AllocateModalDialog : ComponentBase
{
    private ModalDialog? _modal;
    private FormControls.EditForm.EditForm? _form;
    private DropdownSelectorGroup<string>[] _ipGroups = [];
    private bool _isLoading;
    private bool _isSaving;
    private bool _loadFailed;
    private bool _isOpen;
    /// <summary>
    /// Incremented by each load and by ClearModel. A load applies its result only while its
    /// captured version is still current. Example: open (version 1), then reload (version 2); when
    /// the first request returns, 1 != 2, so its result is dropped.
    /// </summary>
    private int _loadVersion;

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int LocationId { get; set; }
    [Parameter] public EventCallback OnFormSubmitted { get; set; }
    
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IStringLocalizer<AllocateModalDialog> Localize { get; set; } = null!;
    [Inject] private ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;
    protected LocationAllocateIpAddressModel Model { get; set; } = new();

    public async Task OpenDialog()
    {
        // Returns early if the modal reference is not set yet or the dialog is already open.
        // _isOpen is set before any await, so a second call cannot start another load.
        if (_modal is null || _isOpen)
            return;

        _isOpen = true;
        _isLoading = true;
        _loadFailed = false;
        _ipGroups = [];
        // A fresh model keeps selections from an earlier opening from carrying over.
        Model = CreateModel();
        StateHasChanged();
        await _modal.OpenDialog();
        await LoadData();
    }
    
    private Task Reload()
    {
        return LoadData();
    }

    private async Task LoadData()
    {
        var version = ++_loadVersion;
        _isLoading = true;
        _loadFailed = false;

        try
        {
            var ipAddresses = await LocationIpAddressesController.GetLocationIpAddressesForAllocation(PackageId, OrgItemId);

            // Skips a result whose load was superseded or whose dialog was closed.
            if (version != _loadVersion || !_isOpen)
                return;

            _ipGroups = LocationsIpAddresses.LocationIpAddressFormHelper.BuildAllocationGroups(
                EnumerableHelper.ValOrEmpty(ipAddresses));
        }
        catch (Exception ex)
        {
            if (version != _loadVersion || !_isOpen)
                return;

            _loadFailed = true;

            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Only the current load clears the loading flag, so a stale load cannot hide the
            // spinner while a newer request is still running.
            if (version == _loadVersion && _isOpen)
            {
                _isLoading = false;
                StateHasChanged();
            }
        }
    }

    private async Task SubmitAsync()
    {
        // _isSaving blocks repeat submissions while a request is in flight. HandleSubmit runs only
        // after the form validates.
        if (_isSaving || _form is null || !await _form.Validate())
            return;

        await HandleSubmit();
    }

    private async Task HandleSubmit()
    {
        if (_isSaving || !Model.IpAddresses.Any())
            return;

        _isSaving = true;

        try
        {
            // Uses the parameters' current values, which may differ from those captured when the
            // model was created.
            Model.OrgItemId = OrgItemId;
            Model.PackageId = PackageId;
            Model.LocationId = LocationId;

            await LocationIpAddressesController.AllocateLocationIpAddresses(Model);
            // On failure, the catch leaves the dialog open with the selections intact and shows an
            // error toast.
            await CloseDialog();
            await JsHelper.ToastSuccess(JS, Localize["Message_AllocateIpAddressesSuccess"]);

            if (OnFormSubmitted.HasDelegate)
                await OnFormSubmitted.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Localize["Message_AllocateIpAddressesFailed"]);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task CloseDialog()
    {
        if (_modal is not null)
            await _modal.Close();
    }
    
    private LocationAllocateIpAddressModel CreateModel()
    {
        return new LocationAllocateIpAddressModel
        {
            OrgItemId = OrgItemId,
            PackageId = PackageId,
            LocationId = LocationId
        };
    }

    private void ClearModel()
    {
        _isOpen = false;
        // Bumping the version invalidates any load still in flight, so it returns without touching
        // state.
        _loadVersion++;
        Model = CreateModel();
    }
}
