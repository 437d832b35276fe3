/*
 * Editor for the active-user-roles compliance check schedule: it renders the report fields from
 * ScheduleReportBase plus a single organization picker, and maps that choice to and from the
 * ORGANIZATION_ID task parameter. OnInitializedAsync fills the picker with an "All" entry followed
 * by the organizations returned by OrganizationController. SetParameters lets the base read its
 * parameters and then reads the organization id. GetParameters returns the base's parameters with
 * the organization id appended, so saving and loading use the same parameter name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ActiveUserRolesComplianceCheck : ScheduleReportBase
{
    /// <summary>
    /// Renders ScheduleReportFields, two-way bound to Email and NotificationGroupIds, then a
    /// labeled organization dropdown with a hint note below it. Each bound callback writes the new
    /// value back to its field, so the next render and GetParameters see it.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ScheduleReportFields>(0);
        __builder.AddComponentParameter(1, "Email", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Email));
        __builder.AddComponentParameter(2, "EmailChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Email = __value, Email))));
        __builder.AddComponentParameter(3, "NotificationGroupIds", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int[]>(NotificationGroupIds));
        __builder.AddComponentParameter(4, "NotificationGroupIdsChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int[]>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => NotificationGroupIds = __value, NotificationGroupIds))));
        __builder.CloseComponent();
        __builder.AddMarkupContent(5, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(6);
        __builder.AddComponentParameter(7, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<ActiveUserRolesComplianceCheck>(this, "Organization")));
        __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(9);
            __builder2.AddComponentParameter(10, "Class", "styled-as-input");
            // _orgs is null until OnInitializedAsync has finished fetching, so the first render
            // can pass a null source to this conversion.
            __builder2.AddComponentParameter(11, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>>>(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<int>(_orgs)));
            // Single selection with search, so _organizationId holds one organization id, or 0 for
            // the "All" entry.
            __builder2.AddComponentParameter(12, "Multiple", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder2.AddComponentParameter(13, "ShowSearch", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddComponentParameter(14, "SelectedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(_organizationId));
            __builder2.AddComponentParameter(15, "SelectedValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n    ");
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(17);
            __builder2.AddComponentParameter(18, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<ActiveUserRolesComplianceCheck>(this, "Organization.Hint")));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// SetParameters and GetParameters both use this name, so a saved value loads back only while
    /// they share it.
    /// </summary>
    private const string OrganizationIdParameter = "ORGANIZATION_ID";
    
    /// <summary>
    /// Starts at 0, the key of the "All" entry built in OnInitializedAsync, so the dropdown shows
    /// "All" until a stored value is applied.
    /// </summary>
    private int _organizationId;
    private Select2Item[]? _orgs;
    
    [Microsoft.AspNetCore.Components.Inject]
    private IOrganizationController OrganizationController { get; set; }

    public override string TaskId => "ACTIVE_USER_ROLES_COMPLIANCE_CHECK";
    
    protected override async Task OnInitializedAsync()
    {
        // The list is built in a local variable and assigned to _orgs only when complete, so a
        // render never sees a half-filled list.
        var organizations = await OrganizationController.GetAllOrganizations();
        var orgs = new List<Select2Item>
        {
            new("0", LocalizationHelper.Localize<ActiveUserRolesComplianceCheck>(this, "All"))
        };
		
        // Keeps organizations whose Id is not 1 and whose Name is non-empty, each keyed by its id
        // as text; for example, Id 42 named "Sales" gives key "42".
        orgs.AddRange(organizations
            .Where(x => x.Id != 1 && !string.IsNullOrEmpty(x.Name))
            .Select(x => new Select2Item(x.Id.ToString(), x.Name ?? "")));
		
        _orgs = orgs.ToArray();
        
        await base.OnInitializedAsync();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base handles its own parameters first, and the organization id is read afterwards
        // through SetIntegerParameter.
        base.SetParameters(parameters);

        _organizationId = SetIntegerParameter(OrganizationIdParameter);
        
        // Assigning fields outside an event handler does not re-render the component, so the
        // dropdown is refreshed explicitly to show the loaded organization.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Base parameters come first and ORGANIZATION_ID is appended last; choosing id 42 stores
        // 42, while "All" stores 0.
        return [
            ..base.GetParameters(),
            GetParameter(_organizationId, OrganizationIdParameter), 
        ];
    }
}
