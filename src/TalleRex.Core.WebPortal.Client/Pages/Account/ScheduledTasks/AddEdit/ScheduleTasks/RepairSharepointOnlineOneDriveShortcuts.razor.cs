/*
 * Edits the parameters of a scheduled task with three controls: an email text box, a
 * find-errors-only check box and a searchable single-choice organization dropdown.
 * OnInitializedAsync loads the organization list into _orgs. SetParameters copies stored values
 * into the three fields, and GetParameters turns them back into an array under the same three
 * keys. The render tree binds each control to one field through a value parameter and a change
 * callback, so user edits land in the fields and are read when GetParameters is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class RepairSharepointOnlineOneDriveShortcuts : ScheduleTaskBase
{
    /// <summary>
    /// Keys under which the three values are read in SetParameters and written in GetParameters;
    /// both methods must use the same string for a value to round-trip.
    /// </summary>
    private const string Email = "EMAIL";
    private const string FindErrorsOnly = "FIND_ERRORS_ONLY";
    private const string OrganizationId = "ORGANIZATION_ID";
    [Inject] private Client.Services.MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IOrganizationController OrganizationController { get; set; } = null!;

    private string _email = "";
    private bool _findErrorsOnly;
    /// <summary>
    /// Its default of 0 equals the key "0" of the localized All entry placed first in _orgs, so an
    /// unset value selects All.
    /// </summary>
    private int _organizationId;
    public override string TaskId { get; } = "REPAIR_SHAREPOINT_ONLINE_ONE_DRIVE_SHORTCUTS";
    /// <summary>
    /// Filled in OnInitializedAsync; it starts empty so a render before the fetch completes shows
    /// an empty list.
    /// </summary>
    private Select2Item[] _orgs = [];

    /// <summary>
    /// Sequence numbers 0 through 23 run on through the nested ChildContent lambdas; each must stay
    /// a distinct constant so the renderer can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Email"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<FormGroup>(3);
            groupBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(inputBuilder =>
            {
                inputBuilder.OpenComponent<TextInput<string>>(5);
                inputBuilder.AddComponentParameter(6, "Value", _email);
                // Creating the callback with this as receiver makes the component re-render after
                // the field is set, so the new value is passed back into the TextInput.
                inputBuilder.AddComponentParameter(7, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _email = value));
                inputBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(8);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(checkBuilder =>
        {
            checkBuilder.OpenComponent<CheckBox>(10);
            checkBuilder.AddComponentParameter(11, "Label", LocalizationHelper.Localize(this, "FindErrorsOnly"));
            checkBuilder.AddComponentParameter(12, "Checked", _findErrorsOnly);
            checkBuilder.AddComponentParameter(13, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => _findErrorsOnly = value));
            checkBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(14);
        builder.AddComponentParameter(15, "Label", LocalizationHelper.Localize(this, "Organization"));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<DropdownSelector<int>>(17);
            selectBuilder.AddComponentParameter(18, "Class", "styled-as-input");
            // Items are recomputed from _orgs on every render, so the list fills in on the render
            // after OnInitializedAsync replaces the empty array.
            selectBuilder.AddComponentParameter(19, "Items", _orgs.ToDropdownSelectorItems<int>());
            selectBuilder.AddComponentParameter(20, "Multiple", false);
            selectBuilder.AddComponentParameter(21, "ShowSearch", true);
            selectBuilder.AddComponentParameter(22, "SelectedValue", _organizationId);
            selectBuilder.AddComponentParameter(23, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => _organizationId = value));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // If this call throws, the exception leaves OnInitializedAsync before _orgs is assigned,
        // so the dropdown keeps its empty list.
        var resp = await OrganizationController.GetAllOrganizations();

        var resultOrgs = new List<Select2Item>();
        resultOrgs.Add(new Select2Item("0", LocalizationHelper.Localize(this, "All")));

        // Organizations with Id 1 or with a null or empty name are left out, and the rest keep the
        // order the controller returned. For example, with organizations 1, 2 and 5 where 5 has no
        // name, the list ends as All (0) followed by 2.
        resultOrgs.AddRange(resp.Where(x => x.Id != 1 && !string.IsNullOrEmpty(x.Name))
                                .Select(x => new Select2Item(x.Id.ToString(), x.Name ?? "")));

        _orgs = resultOrgs.ToArray();

        await base.OnInitializedAsync();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _email = SetStringParameter(Email);
        _findErrorsOnly = SetBooleanParameter(FindErrorsOnly);
        _organizationId = SetIntegerParameter(OrganizationId);
        // SetParameters is not part of Blazor's own parameter update, so the component is told to
        // re-render and show the loaded values.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailParameter = GetParameter(_email, Email);
        var findErrorsOnlyParameter = GetParameter(_findErrorsOnly, FindErrorsOnly);
        var organizationIdParameter = GetParameter(_organizationId, OrganizationId);
        // Every field is returned, including ones the user never touched, so untouched stored
        // values are written back as they were loaded.
        return [emailParameter, findErrorsOnlyParameter, organizationIdParameter];
    }
}
