/*
 * Shows one package's name beside a dropdown of hosting plans and reports the chosen plan id
 * through SelectedPlanChanged. On initialization it turns HostingPlanInfo into dropdown items. If
 * the incoming SelectedPlan is not among them, it switches to the first plan, or to 0 when there
 * are none, and raises the callback so the parent holds the value the dropdown shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components;

public class UserSpaces : ComponentBase
{
    [Parameter] public PackageDetailsUi? PackageDetails { get; set; }
    [Parameter] public List<HostingPlanInfoUi> HostingPlanInfo { get; set; } = null!;
    [Parameter] public int SelectedPlan { get; set; }
    [Parameter] public EventCallback<int> SelectedPlanChanged { get; set; }

    /// <summary>
    /// Built only in OnInitializedAsync, so a later change to HostingPlanInfo does not rebuild the
    /// items.
    /// </summary>
    private DropdownItem<int>[] _hostingPlanList = [];
    
    protected override async Task OnInitializedAsync()
    {
        BuildPlans();
        
        // Example: with plans 5 and 7 and SelectedPlan 0, All is true, SelectedPlan becomes 5 and
        // the parent is told 5. With no plans, All over an empty array is true, so 0 is set and
        // the callback still fires.
        if (_hostingPlanList.All(p => p.Key != SelectedPlan))
        {
            SelectedPlan = _hostingPlanList.FirstOrDefault()?.Key ?? 0;
            await SelectedPlanChanged.InvokeAsync(SelectedPlan);
        }
        
        await base.OnInitializedAsync();
    }

    private void BuildPlans()
    {
        var hostingPlanList = new List<DropdownItem<int>>();

        if (HostingPlanInfo != null)
        {
            foreach ( var p in HostingPlanInfo)
            {
                // A plan without a name shows as an empty entry rather than failing.
                hostingPlanList.Add(new DropdownItem<int>(p.PlanId, p.PlanName ?? string.Empty));
            }
        }
        
        _hostingPlanList = hostingPlanList.ToArray();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing renders until both the package and the plan list are present.
        if (PackageDetails == null || HostingPlanInfo == null)
            return;

        builder.OpenComponent<FormGroup>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<EditorWithLabel>(2);
            group.AddComponentParameter(3, "Label", LocalizationHelper.Localize<UserSpaces>(this, "SpaceName"));
            group.AddAttribute(4, "ChildContent", (RenderFragment)(editor =>
                editor.AddContent(5, PackageDetails.PackageName)));
            group.CloseComponent();

            group.OpenComponent<EditorWithLabel>(6);
            group.AddComponentParameter(7, "Label", LocalizationHelper.Localize<UserSpaces>(this, "HostingPlan"));
            group.AddAttribute(8, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<SelectInput<int>>(9);
                editor.AddComponentParameter(10, "Value", SelectedPlan);
                // Dropdown changes go straight to the parent's callback. SelectedPlan here only
                // changes when the parent passes the new value back.
                editor.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<int>(this, SelectedPlanChanged));
                editor.AddComponentParameter(12, "Items", _hostingPlanList);
                editor.CloseComponent();
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
