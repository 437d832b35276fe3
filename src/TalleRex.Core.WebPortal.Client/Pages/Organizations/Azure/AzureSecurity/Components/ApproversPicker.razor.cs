/*
 * Shows a multi-select, searchable dropdown of approvers in named groups, with the chosen
 * approvers shown as tags below it. OnInitializedAsync fetches the groups for UserId once, passing
 * AddGlobalAdmin through, and keeps only entries whose keys parse as integers. BuildRenderTree
 * hands the groups and the current selection to DropdownSelector. Selection changes return through
 * OnSelectedValuesChanged, which stores them and passes them to the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

public class ApproversPicker : ComponentBase
{
    [Parameter] public string? Id { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public int[] SelectedValues { get; set; } = [];
    [Parameter] public bool AddGlobalAdmin { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string? SelectorPlaceholder { get; set; }
    [Parameter] public EventCallback<int[]> SelectedValuesChanged { get; set; }

    [Inject] private IStringLocalizer<ApproversPicker> L { get; set; } = null!;
    [Inject] private IDocController  DocController { get; set; } = null!;
    
    private DropdownSelectorGroup<int>[] _groups = [];
    private bool _isLoading = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "Class", "styled-as-input");
        builder.AddComponentParameter(3, "Groups", (IReadOnlyList<DropdownSelectorGroup<int>>)_groups);
        builder.AddComponentParameter(4, "Multiple", true);
        builder.AddComponentParameter(5, "ShowSearch", true);
        builder.AddComponentParameter(6, "ShowTags", true);
        builder.AddComponentParameter(7, "ShowTagsBelow", true);
        builder.AddComponentParameter(8, "AllowClear", true);
        builder.AddComponentParameter(9, "IsLoading", _isLoading);
        builder.AddComponentParameter(10, "Disabled", Disabled);
        // An int[] already implements IReadOnlyList<int>, so the cast hands over the same array
        // reference.
        builder.AddComponentParameter(11, "SelectedValues", (IReadOnlyList<int>)SelectedValues);
        builder.AddComponentParameter(12, "SelectedValuesChanged",
            EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnSelectedValuesChanged));
        // A SelectorPlaceholder of null falls back to the localized default, while an empty string
        // is used as is.
        builder.AddComponentParameter(13, "DefaultLabel", SelectorPlaceholder ?? L["PlaceHolder.Multiple"].Value);
        builder.AddComponentParameter(14, "SearchPlaceholder", L["Search"].Value);
        builder.AddComponentParameter(15, "EmptyItemsText", L["NoApprovers"].Value);
        builder.AddComponentParameter(16, "NoItemsText", L["NoMatchingApprovers"].Value);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var groups = await DocController.GetGroupedAncestorsPeersTags(UserId, AddGlobalAdmin);
            // Keys that don't parse as integers are dropped; for example, keys "12" and "abc" give
            // one item with value 12. A group is kept even when all its keys are dropped, so it
            // can appear with no items.
            _groups = groups
                .Select(group => new DropdownSelectorGroup<int>(group.GroupName, 
                    group.Items
                        .Where(item => int.TryParse(item.Key, out _))
                        .Select(item =>
                            new DropdownSelectorItem<int>(int.Parse(item.Key), item.Value))
                        .ToArray()))
                .ToArray();
        }
        finally
        {
            // Runs even when the fetch throws, so the dropdown leaves its loading state while the
            // exception still propagates.
            _isLoading = false;
        }
        
        await base.OnInitializedAsync();
    }
    
    private async Task OnSelectedValuesChanged(IReadOnlyList<int> values)
    {
        // Copies into a new array because the parameter is int[] while the dropdown reports an
        // IReadOnlyList<int>. The parent receives that copy.
        SelectedValues = values.ToArray();
        
        if (SelectedValuesChanged.HasDelegate)
        {
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
