using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.CreateByTemplate;

public partial class NameAndOs
{
    private DropdownItem<int>[] _templates = [];

    [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; } = default!;

    [Inject] public IServerController ServerController { get; set; } = default!;

    [Parameter] public CreateVirtualMachineModel Model { get; set; } = default!;

    [Parameter] public bool IsCreateByTemplate { get; set; }

    [Parameter] public bool IsSummaryMode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (Model != null && !IsSummaryMode)
            _templates = (await VirtualMachinesController.GetVmTemplatesDataSource(Model.PackageId))
                .Select(t => new DropdownItem<int>(t.Key, t.Value)).ToArray();
    }

    private Task<string[]> GetDomains() => ServerController.GetHostingAllowedDomains(Model.PackageId);

    /// <summary>The chosen VM template's values become the machine's configuration (its OS file among them).</summary>
    private async Task TemplateChanged(int templateId)
    {
        Model.TemplateId = templateId;
        Model.Template = await VirtualMachinesController.GetVmTemplateById(templateId) ?? new VirtualMachineTemplateUi();
    }
}
