/*
 * Declares the parameters a parent passes to a Blazor virtual machine configuration component: the
 * model being edited and flags for summary mode, template-based creation and disabled inputs.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.CreateByTemplate;

public partial class Configuration
{
    [Parameter] public CreateVirtualMachineModel Model { get; set; }

    [Parameter] public bool IsSummaryMode { get; set; }

    [Parameter] public bool IsCreateByTemplate { get; set; }

    /// <summary>
    /// Both disabled flags default to true, so they stay set unless a parent passes false.
    /// </summary>
    [Parameter] public bool IsGenerationDisabled { get; set; } = true;
    [Parameter] public bool IsResourcesDisabled { get; set; } = true;
}
