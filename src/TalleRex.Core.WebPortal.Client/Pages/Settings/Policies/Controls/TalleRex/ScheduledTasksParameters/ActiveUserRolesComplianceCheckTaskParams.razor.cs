/*
 * Renders the settings editor for an active-user-roles compliance check task by building the
 * render tree by hand. It shows an enable checkbox and, only while that box is ticked, editors for
 * a task title, an email, a multi-select of service level ids and a nested schedule editor. Each
 * input writes its new value straight into a property of the bound Model object instead of
 * replacing the object.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters;

public class ActiveUserRolesComplianceCheckTaskParams : ComponentBase
{
    [Parameter]
    public EventCallback<ActiveUserRolesComplianceCheckTaskParamsUi> ModelChanged { get; set; }
    
    /// <summary>
    /// Defaults to a fresh instance so rendering works when the parent supplies no model; a
    /// parent-supplied instance is edited in place by the inputs below.
    /// </summary>
    [Parameter]
    public ActiveUserRolesComplianceCheckTaskParamsUi Model { get; set; } = new ActiveUserRolesComplianceCheckTaskParamsUi();

    protected override void OnInitialized()
    {
        // The service level selector is handed this array as its selected values, so a missing
        // array is replaced with an empty one at first initialization; a model the parent swaps in
        // later does not pass through this step.
        Model.ServiceLevelIds ??= [];
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        // The For expression points at the bound property so the wrapped control can resolve that
        // field, while Value and ValueChanged carry the actual two-way binding.
        builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.Enabled));
        builder.AddComponentParameter(2, "Value", Model.Enabled);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.Enabled = value));
        builder.CloseComponent();

        // When disabled, nothing below is rendered, so the other fields keep their values in the
        // model but cannot be edited; ticking the box triggers a re-render that brings them back.
        if (!Model.Enabled) return;

        builder.OpenComponent<EditorWithLabelFor<string>>(4);
        builder.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => Model.TaskNameTitle));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(7);
            input.AddComponentParameter(8, "Value", Model.TaskNameTitle);
            input.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.TaskNameTitle = value));
            input.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(10);
        builder.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => Model.Email));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(13);
            input.AddComponentParameter(14, "Value", Model.Email);
            input.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Email = value));
            input.CloseComponent();
        }));
        builder.CloseComponent();

        // Fixed sequence numbers per call site let the renderer diff each editor against its
        // counterpart from the previous render.
        builder.OpenComponent<EditorWithLabelFor<int[]>>(16);
        builder.AddComponentParameter(17, "For", (Expression<Func<int[]>>)(() => Model.ServiceLevelIds));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(selector =>
        {
            selector.OpenComponent<OrganizationServiceLevelSelector>(19);
            selector.AddComponentParameter(20, "Multiple", true);
            selector.AddComponentParameter(21, "Class", "w-100");
            selector.AddComponentParameter(22, "SelectedValues", Model.ServiceLevelIds);
            selector.AddComponentParameter(23, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => Model.ServiceLevelIds = value));
            selector.CloseComponent();
        }));
        builder.CloseComponent();

        // The schedule editor gets the nested schedule object, and on change the whole
        // ScheduleInfo reference is replaced with the value it reports.
        builder.OpenComponent<ScheduleInfo>(24);
        builder.AddComponentParameter(25, "Model", Model.ScheduleInfo);
        builder.AddComponentParameter(26, "ModelChanged", EventCallback.Factory.Create<ScheduleInfoUi>(this, value => Model.ScheduleInfo = value));
        builder.CloseComponent();
    }
}
