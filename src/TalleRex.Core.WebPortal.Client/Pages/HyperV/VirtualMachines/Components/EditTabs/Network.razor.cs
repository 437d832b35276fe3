/*
 * Authorized page extending EditBase whose initialization loads, for the current PackageId, the
 * virtual machine grid options and whether management is allowed.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using AntDesign;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Server;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/hyper-v/virtual-machines/network")]
public partial class Network : EditBase
{
    /// <summary>
    /// Holds null until BaseOnInitializedAsync assigns it.
    /// </summary>
    private VirtualMachinesGridOptions _settings = null!;

    private bool _manageAllowed;

    protected override async Task BaseOnInitializedAsync()
    {
        // Runs both lookups one after the other, so the permission check starts only once the
        // options request completes.
        _settings = await VirtualMachinesController.GetVirtualMachinesGridOptions(PackageId);
        _manageAllowed = await VirtualMachinesController.IsVirtualMachineManagementAllowed(PackageId);
    }
}
