/*
 * Shows a dropdown of the subgroups returned by the scheduling-groups controller for the given
 * user, headed by a "None" entry whose key is null. The subgroups are loaded once, in
 * OnInitializedAsync, and a spinner is rendered until that load has assigned _subgroups. When the
 * user picks an entry, OnValueChanged stores the key in Value and passes it up through
 * ValueChanged, so a parent can bind Value two-way.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class SubgroupDropdown : ComponentBase
{
    [Inject] private ISchedulingGroupsController SchedulingGroupsController { get; set; } = null!;

    /// <summary>
    /// Null means the load has not finished, and BuildRenderTree shows the spinner in that case; it
    /// is set to an empty array when there is no UserId so the dropdown still appears.
    /// </summary>
    private SchedulingGroupSettingsModel[]? _subgroups;
    private DropdownItem<int?>[] _dropdownItems = [];

    [Parameter] public int? Value { get; set; }
    [Parameter] public EventCallback<int?> ValueChanged { get; set; }
    [Parameter] public int? UserId { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        await LoadSubgroups();
    }
    
    private async Task LoadSubgroups()
    {
        // The null-keyed first entry matches a null Value, so a subgroup that has not been chosen
        // shows as "None".
        var items = new List<DropdownItem<int?>>
        {
            new()
            {
                Key = null,
                Label = "-- None --"
            }
        };

        // Without a UserId no lookup is made, so _subgroups is empty and only the "None" entry
        // is offered.
        if (UserId != null)
        {
            _subgroups = await SchedulingGroupsController.GetSubgroups(UserId.Value);
            items.AddRange(_subgroups.Select(s => new DropdownItem<int?>
            {
                Key = s.Id,
                Label = s.Name ?? string.Empty
            }));
        }
        else
        {
            _subgroups = [];
        }

        _dropdownItems = items.ToArray();
    }

    private async Task OnValueChanged(int? newValue)
    {
        // Setting Value locally means the next render passes the new SelectedKey even if the
        // parent does not feed the value back.
        Value = newValue;
        await ValueChanged.InvokeAsync(newValue);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_subgroups == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Dropdown<int?>>(1);
        builder.AddComponentParameter(2, "Items", (IEnumerable<DropdownItem<int?>>)_dropdownItems);
        builder.AddComponentParameter(3, "SelectedKey", Value);
        builder.AddComponentParameter(4, "SelectedKeyChanged", EventCallback.Factory.Create<int?>(this, OnValueChanged));
        builder.CloseComponent();
    }
}
