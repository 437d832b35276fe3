/*
 * Edits a hosted-organization backup report policy for the current user as a hand-built Blazor
 * render tree. On initialization the policy is fetched through the injected controller into Model.
 * BuildRenderTree wraps everything in a FormBase that receives Model, IsLoading and UserId, with
 * BuildPanel as its content. BuildPanel places a collapsible panel whose body, BuildBody, binds
 * each editor to a Model property through a getter expression, the current value and a setter
 * lambda. A valid submit saves Model and replaces it with what the controller returns.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public class VeeamBackupReportPolicy : ControlBase<VeeamBackupReportPolicyUi>
{
    [Inject]
    protected IHostedOrganizationPoliciesController PoliciesController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // IsLoading stays true across the await, because Blazor can render while the fetch is
        // pending, and it is cleared only after the base initialization finishes.
        IsLoading = true;
        Model = await PoliciesController.GetVeeamBackupReportPolicy(UserId);
        await base.OnInitializedAsync();
        IsLoading = false;
    }

    protected override async Task HandleSubmit()
    {
        // Model becomes the controller's returned object rather than the edited one, so the next
        // render shows whatever the save sent back.
        Model = await PoliciesController.SaveVeeamBackupReportPolicy(UserId, Model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<VeeamBackupReportPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored, and the BuildPanel method group is converted to the
        // fragment, so the same panel renders for any context.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildPanel));
        builder.CloseComponent();
    }

    private void BuildPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddComponentParameter(7, "Header", (RenderFragment)(header =>
            header.AddContent(8, LocalizationHelper.Localize<VeeamBackupReportPolicy>(this, "Section_Header", null))));
        builder.AddComponentParameter(9, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // Model can still be unset during a render that happens before the fetch completes, and
        // then the body stays empty.
        if (Model == null)
        {
            return;
        }

        // Outer sequence numbers step by 7, and each helper call wraps its frames in its own
        // region.
        AddNumberEditor(builder, 10, () => Model.MaxLastSeenDaysCount, Model.MaxLastSeenDaysCount, value => Model.MaxLastSeenDaysCount = value);
        AddNumberEditor(builder, 17, () => Model.MinRpoDaysAllowed, Model.MinRpoDaysAllowed, value => Model.MinRpoDaysAllowed = value);
        AddNumberEditor(builder, 24, () => Model.MinRestorePointsCount, Model.MinRestorePointsCount, value => Model.MinRestorePointsCount = value);
        AddNumberEditor(builder, 31, () => Model.MinCopiesCount, Model.MinCopiesCount, value => Model.MinCopiesCount = value);

        builder.OpenComponent<CheckBoxFor<bool>>(38);
        builder.AddComponentParameter(39, "Class", "selection-control-field");
        builder.AddComponentParameter(40, "For", (Expression<Func<bool>>)(() => Model.AllowCustomerOverride));
        builder.AddComponentParameter(41, "Value", Model.AllowCustomerOverride);
        builder.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.AllowCustomerOverride = value));
        builder.CloseComponent();

        // The prompt-hint text area is added only when UserId equals 1; for every other user this
        // editor is absent.
        if (UserId == 1)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(43);
            builder.AddComponentParameter(44, "For", (Expression<Func<string>>)(() => Model.AiSummaryPromptHint));
            builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(46);
                editor.AddComponentParameter(47, "Rows", (int?)12);
                editor.AddComponentParameter(48, "Value", Model.AiSummaryPromptHint);
                editor.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AiSummaryPromptHint = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence-number scope, so the inner numbers 0 to 5 can
    /// repeat on every call without clashing in Blazor's diffing. The value is captured when the
    /// tree is built, and setValue writes edits back into Model.
    /// </summary>
    private void AddNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, int value, Action<int> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<int>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<NumberInput<int>>(3);
            editor.AddComponentParameter(4, "Value", value);
            editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
