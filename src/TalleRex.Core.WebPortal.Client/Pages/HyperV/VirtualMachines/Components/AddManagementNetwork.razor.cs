/*
 * Code-behind parameters for a component that receives the virtual machine creation model, a
 * nullable change callback, a summary-mode flag and a package id.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public partial class AddManagementNetwork : ComponentBase
{
    [Parameter]
    public CreateVirtualMachineModel Model { get; set; } = new();
    [Parameter]
    public EventCallback<CreateVirtualMachineModel>? ModelChanged { get; set; }

    [Parameter]
    public bool IsSummaryMode { get; set; }
    [Parameter]
    public int PackageId { get; set; }
}
