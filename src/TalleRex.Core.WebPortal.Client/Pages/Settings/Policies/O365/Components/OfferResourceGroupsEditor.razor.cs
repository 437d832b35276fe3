/*
 * Lets the user pick O365 resource groups as checkboxes with single-choice child dropdowns, and
 * reports the picks through a two-way bound array. OnInitializedAsync loads every group once,
 * wraps each in a model and links the models to each other. OnParametersSet then copies the
 * incoming SelectedGroups into each model's Selected flag and chosen child. BuildRenderTree draws
 * top-level groups, their child dropdowns and their dependent groups from those flags. Each
 * checkbox or dropdown change ends in SelectedChangedFinish, which rebuilds SelectedGroups from
 * the flags and raises SelectedGroupsChanged.
 */
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;

public class OfferResourceGroupsEditor : ComponentBase
{
    [Inject]
    private IStringLocalizer<OfferResourceGroupsEditor> L { get; set; }
    [Inject]
    private IMicrosoftOnlineSharedController MicrosoftOnlineSharedProxy { get; set; }

    [Parameter]
    public O365ResourceGroupUi[] SelectedGroups { get; set; }
    [Parameter]
    public EventCallback<O365ResourceGroupUi[]> SelectedGroupsChanged { get; set; }

    [Parameter]
    public string LabelClass { get; set; }
    [Parameter]
    public string ItemClass { get; set; } = "mr-1";

    /// <summary>
    /// Null until OnInitializedAsync finishes; BuildRenderTree and OnParametersSet do nothing while
    /// it is null.
    /// </summary>
    private OfferResourceGroupsEditorModel[] AllGroups { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (AllGroups == null)
            return;

        // Only groups with neither DependOfId nor ParentId start a row; dependent groups are drawn
        // under the group they depend on, and child groups appear only as dropdown items.
        foreach (var group in AllGroups.Where(g => g.DependOfId == null && g.ParentId == null))
        {
            // Sequence numbers are fixed per call site, so each pass of the loop reuses the same
            // numbers for its checkbox and dropdown.
            builder.OpenComponent<CheckBox>(0);
            builder.AddComponentParameter(1, "LabelClass", LabelClass);
            builder.AddComponentParameter(2, "Class", ItemClass);
            builder.AddComponentParameter(3, "Label", (string)L[group.Name]);
            builder.AddComponentParameter(4, "OnChanged",
                EventCallback.Factory.Create<bool>(this, async check => await SelectedChanges(group, check)));
            builder.AddComponentParameter(5, "Checked", group.Selected);
            builder.AddComponentParameter(6, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => { group.Selected = value; }));
            builder.CloseComponent();

            // The dropdown shows only while its group is checked, and it takes one child at most.
            if (group.ChildGroups.Length != 0 && group.Selected)
            {
                var childItems = group.ChildGroups
                    .Select(cg => new Select2Item { Value = cg.Id.ToString(), Text = L[cg.Name] })
                    .ToArray();

                builder.OpenComponent<Select2<Select2Item, int?>>(7);
                builder.AddComponentParameter(8, "Items", childItems);
                builder.AddComponentParameter(9, "Multiple", false);
                builder.AddComponentParameter(10, "AllowClear", true);
                builder.AddComponentParameter(11, "Class", "ml-4");
                builder.AddComponentParameter(12, "OnItemSelected",
                    EventCallback.Factory.Create<Select2Item>(this, async _ => await SelectedChanged(group)));
                builder.AddComponentParameter(13, "OnItemsCleared",
                    EventCallback.Factory.Create(this, async (object _) =>
                    {
                        // The child id is cleared before SelectedChanged runs, so
                        // SelectedChangedFinish does not add the removed child back.
                        group.SelectedChildGroupId = null;
                        await SelectedChanged(group);
                    }));
                builder.AddComponentParameter(14, "SelectedValue", group.SelectedChildGroupId);
                builder.AddComponentParameter(15, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => { group.SelectedChildGroupId = value; }));
                builder.CloseComponent();
            }

            foreach (var dependent in group.DependentGroups)
            {
                // A dependent's checkbox shows only while the group it depends on is checked.
                if (group.Selected)
                {
                    builder.OpenComponent<CheckBox>(16);
                    builder.AddComponentParameter(17, "LabelClass", LabelClass);
                    builder.AddComponentParameter(18, "Class", ItemClass);
                    builder.AddComponentParameter(19, "Label", (string)L[dependent.Name]);
                    builder.AddComponentParameter(20, "OnChanged",
                        EventCallback.Factory.Create<bool>(this, async check => await SelectedChanges(dependent, check)));
                    builder.AddComponentParameter(21, "Checked", dependent.Selected);
                    builder.AddComponentParameter(22, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(this, value => { dependent.Selected = value; }));
                    builder.CloseComponent();
                }

                // This dropdown depends on the dependent's own Selected flag, not on the flag of
                // the group above it.
                if (dependent.ChildGroups.Length != 0 && dependent.Selected)
                {
                    var dependentItems = dependent.ChildGroups
                        .Select(cg => new Select2Item { Value = cg.Id.ToString(), Text = L[cg.Name] })
                        .ToArray();

                    builder.OpenComponent<Select2<Select2Item, int?>>(23);
                    builder.AddComponentParameter(24, "Items", dependentItems);
                    builder.AddComponentParameter(25, "Multiple", false);
                    builder.AddComponentParameter(26, "AllowClear", true);
                    builder.AddComponentParameter(27, "Class", "ml-4");
                    builder.AddComponentParameter(28, "OnItemSelected",
                        EventCallback.Factory.Create<Select2Item>(this, async _ => await SelectedChanged(dependent)));
                    builder.AddComponentParameter(29, "OnItemsCleared",
                        EventCallback.Factory.Create(this, async (object _) =>
                        {
                            dependent.SelectedChildGroupId = null;
                            await SelectedChanged(dependent);
                        }));
                    builder.AddComponentParameter(30, "SelectedValue", dependent.SelectedChildGroupId);
                    builder.AddComponentParameter(31, "SelectedValueChanged",
                        EventCallback.Factory.Create<int?>(this, value => { dependent.SelectedChildGroupId = value; }));
                    builder.CloseComponent();
                }
            }
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // SetRelations receives the full array, so every model exists before any links are made;
        // AllGroups is assigned last, so rendering never sees models that are not yet linked.
        var groups = (await MicrosoftOnlineSharedProxy.GetAllO365ResourceGroups())
            .Select(g => new OfferResourceGroupsEditorModel(g))
            .ToArray();

        foreach (var group in groups)
        {
            group.SetRelations(groups);
        }

        AllGroups = groups;
    }

    protected override void OnParametersSet()
    {
        if (AllGroups == null)
            return;
        foreach (var group in AllGroups)
        {
            // Example: with SelectedGroups ids {3, 7} and group 3 having children 7 and 8, group 3
            // gets Selected true and SelectedChildGroupId 7, and model 7 also gets Selected true
            // because its own id is in the list.
            group.Selected = SelectedGroups.Any(g => g.Id == group.Id);
            var selectedChild = SelectedGroups.FirstOrDefault(g => group.ChildGroups.Any(c => c.Id == g.Id));
            group.SelectedChildGroupId = selectedChild?.Id;
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// On uncheck, drops the chosen child and clears every child's flag, so none of them survives
    /// into the output.
    /// </summary>
    private async Task SelectedChanges(OfferResourceGroupsEditorModel group, bool check)
    {
        if (!check)
        {
            group.SelectedChildGroupId = null;
            foreach (var g in group.ChildGroups)
            {
                g.Selected = false;
            }
        }

        await SelectedChangedFinish();
    }

    private async Task SelectedChangedFinish()
    {
        // Starts from every model whose Selected is true, then appends each selected group's
        // chosen child unless its Id is already in the list. Example: group 3 selected with
        // SelectedChildGroupId 8 gives [3, 8], and 8 is not added twice if it was selected itself.
        // First throws if the chosen id matches no loaded group.
        var grConsumed = AllGroups.Where(g => g.Selected).Select(g => new O365ResourceGroupUi()
        {
            Id = g.Id,
            Name = g.Name,
            DependOfId = g.DependOfId,
            ParentId = g.ParentId
        }).ToList();

        foreach (var group in AllGroups.Where(g => g.Selected))
        {
            if (group is not { Selected: true })
                continue;
            if (group.SelectedChildGroupId != null && grConsumed.All(c => c.Id != group.SelectedChildGroupId))
            {
                grConsumed.Add(ToUi(AllGroups.First(g => g.Id == group.SelectedChildGroupId)));
            }
        }

        // The local copy is updated before the callback runs, so the component's state and the
        // value sent to the parent agree.
        SelectedGroups = grConsumed.ToArray();
        await SelectedGroupsChanged.InvokeAsync(SelectedGroups);
    }

    private async Task SelectedChanged(OfferResourceGroupsEditorModel group)
    {
        // Clearing the children's flags drops a child that was picked earlier. Example: if child 7
        // was selected and SelectedChildGroupId is now 8, the output holds the group and 8, taken
        // from SelectedChildGroupId, but not 7.
        foreach (var g in group.ChildGroups)
        {
            g.Selected = false;
        }

        await SelectedChangedFinish();
    }

    /// <summary>
    /// Copies the same four fields as the projection in SelectedChangedFinish; the model's Selected
    /// flag, chosen child and relations are not carried over.
    /// </summary>
    internal static O365ResourceGroupUi ToUi(OfferResourceGroupsEditorModel g)
    {
        return new O365ResourceGroupUi()
        {
            Id = g.Id,
            Name = g.Name,
            DependOfId = g.DependOfId,
            ParentId = g.ParentId
        };
    }
}
