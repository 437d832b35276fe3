/*
 * A Select2 picker for agentless device profiles that works with one or several choices, as set by
 * Multiple. Each time parameters are set, it rebuilds its items from AllProfiles sorted by name.
 * Profiles whose Id appears in DisabledProfiles still show but are disabled.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public class AgentlessProfilesSelector : Select2Base<Select2ItemBase, int>
{
    [Parameter] public List<IntuneAgentlessDeviceProfileUi> AllProfiles { get; set; } = new();
    [Parameter] public List<IntuneAgentlessDeviceProfileUi>? DisabledProfiles { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The placeholder is picked only once, at init, so a later change to Multiple does not
        // update it.
        InnerPlaceHolder = LocalizationHelper.Localize<AgentlessProfilesSelector>(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A null DisabledProfiles gives an empty set, so no item is disabled.
        var disabledIds = DisabledProfiles?.Select(p => p.Id).ToHashSet() ?? [];
        InnerItems = AllProfiles
            .OrderBy(p => p.Name)
            .Select(p => new Select2Item
            {
                Value = p.Id.ToString(),
                Text = p.Name ?? string.Empty,
                Disabled = disabledIds.Contains(p.Id)
            })
            .Cast<Select2ItemBase>()
            .ToArray();
    }
}
