/*
 * Blazor page for importing an existing Hyper-V virtual machine into the package given by the
 * packageId query value. On initialization it loads, one after another, the Hyper-V services, the
 * unallotted external and management addresses, and the network policies for that package. Picking
 * a service loads its virtual machines and clears the chosen machine. Picking a machine loads its
 * extended details and fills the network adapter dropdown. Submitting sends _model to
 * ImportVirtualMachine and opens the general page of the returned item.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines;

[Authorize]
[Route("/hyper-v/virtual-machines/import")]
public partial class Import : ComponentBase
{
    /// <summary>
    /// Set while a submit is running and cleared in the finally block, whether the import succeeds
    /// or fails.
    /// </summary>
    private bool _isUpdating;
    private DropdownItem<int>[] _servers;
    private Select2Item[] _virtualMachines;
    private NetworkPoliciesModel _networkPolisies;
    /// <summary>
    /// Created up front so that form bindings have a non-null target before anything is chosen.
    /// </summary>
    private VirtualMachineImportModel _model = new();
    /// <summary>
    /// Null means no machine is chosen; both change handlers reset it.
    /// </summary>
    private VirtualMachineUi _vm;
    private DropdownItem<string>[] _adapters;
    private Select2Item[] _externalNetworkAddresses;
    private Select2Item[] _managementNetworkAddresses;

    [Inject] public IJSRuntime Js { get; set; }

    [Inject] public IconsService IconsService { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _servers = await GetVirtualPrivateServers();
        _externalNetworkAddresses = await GetAddresses(IPAddressPoolUi.External);
        _managementNetworkAddresses = await GetAddresses(IPAddressPoolUi.Management);
        _networkPolisies = await VirtualMachinesController.GetNetworkPolicies(PackageId);
    }

    private async Task<DropdownItem<int>[]> GetVirtualPrivateServers()
    {
        var array = await VirtualMachinesController.GetVirtualPrivateServers();

        // The placeholder gets key 0, which ServiceChanged treats as "no service selected".
        return new[]
            {
                new DropdownItem<int>(0, LocalizationHelper.Localize(this, "SelectHyperVService"))
            }
            .Union(array.Select(x => new DropdownItem<int>(x.ServiceId, x.FullServiceName ?? string.Empty)))
            .ToArray();
    }

    private async Task<Select2Item[]> GetAddresses(IPAddressPoolUi pool)
    {
        var addresses = await VirtualMachinesController.GetUnAllottedIPAddresses(PackageId, pool);

        return addresses
            .Select(x =>
                new Select2Item(x.AddressId.ToString(CultureInfo.InvariantCulture),
                    x.ExternalIP + (!string.IsNullOrEmpty(x.DefaultGateway) ? "/" + x.DefaultGateway : string.Empty)))
            .ToArray();
    }

    private async Task ServiceChanged()
    {
        // With key 0, the earlier machine list is kept as it was.
        if (_model.ServiceId != 0)
        {
            var array = await VirtualMachinesController.GetVirtualMachinesByServiceId(_model.ServiceId, PackageId);

            _virtualMachines = array
                .Select(x => new Select2Item(x.VirtualMachineId ?? string.Empty, x.Name ?? string.Empty))
                .ToArray();
        }

        // The earlier machine id belongs to the previous service, so the selection and its details
        // are dropped.
        _model.VirtualMachineId = null;
        _vm = null;
    }

    private async Task VirtualMachineChanged(string[] ids)
    {
        // Only the first selected id is used, so ids must hold at least one element.
        if (_model.ServiceId != 0 && !string.IsNullOrEmpty(ids[0]))
        {
            _vm = await VirtualMachinesController.GetVirtualMachineExtendedInfo(_model.ServiceId, ids[0]);

            // Adapter keys are MAC addresses and the placeholder key is an empty string. A null
            // adapter list leaves only the placeholder.
            _adapters = new[]
                {
                    new DropdownItem<string>
                    {
                        Key = "", Label = LocalizationHelper.Localize(this, "SelectNetworkAdapter")
                    }
                }
                .Union(_vm.Adapters?.Select(x => new DropdownItem<string>(x.MacAddress ?? string.Empty,
                    x.Name ?? string.Empty)) ?? Array.Empty<DropdownItem<string>>()).ToArray();
        }
        else
        {
            _vm = null;
        }
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isUpdating = true;

            // The spinner is disposed when the try block exits, so it is already gone when an
            // error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var serviceId = await VirtualMachinesController.ImportVirtualMachine(PackageId, _model);

            // The id returned by the import is passed as the item id query value, in invariant
            // culture.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcGeneral, null, PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceVPS2016_ItemId, serviceId.ToString(CultureInfo.InvariantCulture) }
                }));

            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e)
        {
            // On any failure the error is shown as a toast and the user stays on this page.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void GoBack()
    {
        // Returns to the list page for the same package without saving anything.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, null, PackageId));
    }
}
