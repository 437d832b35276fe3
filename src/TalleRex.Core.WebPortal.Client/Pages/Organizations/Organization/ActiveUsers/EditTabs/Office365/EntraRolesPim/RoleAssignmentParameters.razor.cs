/*
 * Shows a modal dialog for adding or editing an Entra PIM role assignment. It builds the dialog,
 * an edit form and its fields directly in the render tree, and binds each field straight onto the
 * RoleAssignment parameter object. The first OpenDialog call on an instance fetches the role
 * choices from the PIM controller and then opens the dialog, while the assignment types come from
 * the enum at initialization. OK validates the form and, if it is valid, runs OnAction with the OK
 * button disabled. CloseOnOk is passed as false, and CloseDialog is exposed so the caller can
 * close the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.EntraRolesPim;

public class RoleAssignmentParameters : ComponentBase
{
    /// <summary>
    /// Set by the reference capture during rendering, so OpenDialog and CloseDialog need the first
    /// render to have happened.
    /// </summary>
    private ModalDialog _modalDialog = null!;

    private List<DropdownSelectorItem<string>> _roleItems = [];
    private List<DropdownSelectorItem<RoleAssignmentType?>> _assignmentTypes = [];

    /// <summary>
    /// Local copy of RoleAssignment.PermanentlyAssigned that drives the checkbox; while true, the
    /// end date editor is not rendered.
    /// </summary>
    private bool _permanentlyAssigned;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form = null!;
    private bool _processing;
    /// <summary>
    /// Becomes true after the first fetch even when the controller returned null, so the fetch is
    /// not repeated and the role list then stays empty.
    /// </summary>
    private bool _rolesLoaded;

    [Parameter]
    public required EntraRoleAssignmentUi RoleAssignment { get; set; }
    [Parameter]
    public EventCallback<EntraRoleAssignmentUi> RoleAssignmentChanged { get; set; }
    [Parameter]
    public EventCallback OnAction { get; set; }
    [Parameter]
    public required int OrgItemId { get; set; }
    [Parameter]
    public bool DisableRoles { get; set; }
    [Parameter]
    public bool DisableStartDateTime { get; set; }
    [Parameter]
    public string OkButtonCaption { get; set; } = "Add";

    [Inject]
    private Controllers.Organizations.Organization.ActiveUsers.IUserEntraRolesPimController EntraRolesPimController { get; set; } = null!;
    [Inject]
    private IStringLocalizer<RoleAssignmentParameters> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "role-assignment-dialog");
        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", L["Role assignment"].Value);
        builder.AddComponentParameter(4, "Width", "607px");
        builder.AddComponentParameter(5, "CloseByCss", true);
        builder.AddComponentParameter(6, "CloseOnOk", false);
        builder.AddComponentParameter(7, "ShowOkButton", true);
        builder.AddComponentParameter(8, "ShowCancelButton", true);
        // Read at render time, so changes to _processing show only after a re-render.
        builder.AddComponentParameter(9, "OkButtonDisabled", _processing);
        builder.AddComponentParameter(10, "OkButtonCaption", L[OkButtonCaption].Value);
        builder.AddComponentParameter(11, "CancelButtonCaption", L["Cancel"].Value);
        // Creating the callback with this as receiver makes Blazor re-render this component when
        // the handler finishes.
        builder.AddComponentParameter(12, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkButtonClick));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddComponentReferenceCapture(14, component => _modalDialog = (ModalDialog)component);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
        builder.AddComponentParameter(1, "Model", RoleAssignment);
        // The EditContext argument is ignored; every render of the form uses BuildFormFields.
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
        builder.AddComponentReferenceCapture(3, component => _form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Outer sequence numbers step by 10 because AddEditorWithLabelFor uses its start number plus 1
    /// and 2; for example, 40 covers 40 to 42. Each inner fragment restarts at 0 because it is
    /// built on its own builder.
    /// </summary>
    private void BuildFormFields(RenderTreeBuilder builder)
    {
        AddEditorWithLabelFor(builder, 0, () => RoleAssignment.AssignmentType, fieldBuilder =>
        {
            fieldBuilder.OpenElement(0, "div");
            fieldBuilder.AddAttribute(1, "class", "w-100");
            fieldBuilder.OpenComponent<DropdownSelector<RoleAssignmentType?>>(2);
            fieldBuilder.AddComponentParameter(3, "Items", _assignmentTypes);
            fieldBuilder.AddComponentParameter(4, "SelectedValue", RoleAssignment.AssignmentType);
            fieldBuilder.AddComponentParameter(5, "SelectedValueChanged",
                EventCallback.Factory.Create<RoleAssignmentType?>(this, v => RoleAssignment.AssignmentType = v));
            fieldBuilder.AddComponentParameter(6, "Class", "styled-as-input d-block w-100");
            // Always disabled, so the dialog shows whatever assignment type the caller put on the
            // model.
            fieldBuilder.AddComponentParameter(7, "Disabled", true);
            fieldBuilder.CloseComponent();
            fieldBuilder.CloseElement();
        });

        AddEditorWithLabelFor(builder, 10, () => RoleAssignment.RoleDefinitionId, fieldBuilder =>
        {
            fieldBuilder.OpenComponent<DropdownSelector<string>>(0);
            fieldBuilder.AddComponentParameter(1, "Items", _roleItems);
            fieldBuilder.AddComponentParameter(2, "ShowSearch", true);
            fieldBuilder.AddComponentParameter(3, "SearchPlaceholder", L["Search roles..."].Value);
            fieldBuilder.AddComponentParameter(4, "DefaultLabel", L["Select item"].Value);
            fieldBuilder.AddComponentParameter(5, "Class", "styled-as-input d-block w-100");
            fieldBuilder.AddComponentParameter(6, "Disabled", DisableRoles);
            fieldBuilder.AddComponentParameter(7, "SelectedValue", RoleAssignment.RoleDefinitionId);
            fieldBuilder.AddComponentParameter(8, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => RoleAssignment.RoleDefinitionId = value));
            fieldBuilder.CloseComponent();
        });

        AddEditorWithLabelFor(builder, 20, () => RoleAssignment.StartDateTime, fieldBuilder =>
        {
            fieldBuilder.OpenComponent<DateInput>(0);
            fieldBuilder.AddComponentParameter(1, "Type", DateInputType.DateTimeLocal);
            fieldBuilder.AddComponentParameter(2, "Disabled", DisableStartDateTime);
            fieldBuilder.AddComponentParameter(3, "Value", RoleAssignment.StartDateTime);
            fieldBuilder.AddComponentParameter(4, "ValueChanged",
                EventCallback.Factory.Create<DateTime?>(this, value => RoleAssignment.StartDateTime = value));
            fieldBuilder.CloseComponent();
        });

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "mb-2");
        builder.OpenComponent<CheckBox>(32);
        builder.AddComponentParameter(33, "Label", L["Permanently assigned"].Value);
        // Checking the box clears EndDateTime. Unchecking it restores nothing, so the end date
        // editor comes back empty.
        builder.AddComponentParameter(34, "OnChanged", EventCallback.Factory.Create<bool>(this, permanently =>
        {
            if (permanently)
            {
                RoleAssignment.EndDateTime = null;
            }
        }));
        builder.AddComponentParameter(35, "Checked", _permanentlyAssigned);
        builder.AddComponentParameter(36, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => _permanentlyAssigned = value));
        builder.CloseComponent();
        builder.CloseElement();

        // Re-evaluated on every render, so toggling the checkbox adds or removes the end date
        // editor.
        if (!_permanentlyAssigned)
        {
            AddEditorWithLabelFor(builder, 40, () => RoleAssignment.EndDateTime, fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DateInput>(0);
                fieldBuilder.AddComponentParameter(1, "Type", DateInputType.DateTimeLocal);
                fieldBuilder.AddComponentParameter(2, "Value", RoleAssignment.EndDateTime);
                fieldBuilder.AddComponentParameter(3, "ValueChanged",
                    EventCallback.Factory.Create<DateTime?>(this, value => RoleAssignment.EndDateTime = value));
                fieldBuilder.CloseComponent();
            });
        }

        // The justification editor appears only for Active assignments. The type dropdown is
        // disabled, so this depends on the type supplied by the caller.
        if (RoleAssignment.AssignmentType == RoleAssignmentType.Active)
        {
            AddEditorWithLabelFor(builder, 50, () => RoleAssignment.Justification, fieldBuilder =>
            {
                fieldBuilder.OpenComponent<TextAreaInput>(0);
                fieldBuilder.AddComponentParameter(1, "Class", "custom-textarea");
                fieldBuilder.AddComponentParameter(2, "Value", RoleAssignment.Justification);
                fieldBuilder.AddComponentParameter(3, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => RoleAssignment.Justification = value));
                fieldBuilder.CloseComponent();
            });
        }
    }

    /// <summary>
    /// Wraps a field editor in EditorWithLabelFor. The For expression names the model property the
    /// wrapper labels, and it uses three sequence numbers starting at sequence.
    /// </summary>
    private static void AddEditorWithLabelFor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forExpression, RenderFragment childContent)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", forExpression);
        builder.AddAttribute(sequence + 2, "ChildContent", childContent);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Adds one item per enum value, keyed by the nullable value so it matches the type of
        // RoleAssignment.AssignmentType.
        _assignmentTypes = [.. Enum.GetValues<RoleAssignmentType>().Select(t => new DropdownSelectorItem<RoleAssignmentType?>
        {
            Key = t,
            Label = LocalizationHelper.Localize(t)
        })];
    }

    protected override void OnParametersSet()
    {
        // Runs whenever the parent supplies parameters, so an unsaved checkbox change is reset to
        // the model's value when the parent re-renders.
        _permanentlyAssigned = RoleAssignment.PermanentlyAssigned;

        base.OnParametersSet();
    }

    private async Task OnOkButtonClick()
    {
        // Validation errors stop the action, and the dialog stays open.
        var isValid = await _form.Validate();

        if (isValid)
        {
            // If no OnAction is bound, a valid OK click does nothing.
            if (OnAction.HasDelegate)
            {
                // The flag disables OK while OnAction runs, and the explicit StateHasChanged
                // re-renders so the button is enabled again afterwards.
                _processing = true;
                await OnAction.InvokeAsync();
                _processing = false;
                StateHasChanged();
            }
        }
    }

    public async Task OpenDialog()
    {
        if (!_rolesLoaded)
        {
            // Role templates are fetched for the organization item given by OrgItemId. Their
            // template id is the dropdown key that the dropdown writes into RoleDefinitionId.
            var directoryRoleTemplates = await EntraRolesPimController.GetDirectoryRoleTemplates(OrgItemId);
            if (directoryRoleTemplates != null)
            {
                // Sorted by display name so the searchable dropdown lists roles alphabetically.
                _roleItems = [.. directoryRoleTemplates.OrderBy(r => r.DisplayName).Select(r => new DropdownSelectorItem<string>
                {
                    Key = r.RoleTemplateId,
                    Label = r.DisplayName
                })];
            }

            _rolesLoaded = true;
        }

        // Opened after loading so the role dropdown already has its items when it first shows.
        await _modalDialog.OpenDialog();
    }

    public async Task CloseDialog()
    {
        // Closes through the captured dialog reference.
        await _modalDialog.Close();
    }
}
