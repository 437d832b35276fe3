/*
 * Builds the editing form for the cloud-folder repair scheduled task, with an e-mail text field
 * and a find-errors-only checkbox. SetParameters fills both fields from the stored parameters by
 * key and requests a re-render, the inputs' callbacks update the fields directly, and
 * GetParameters writes them back under the same keys.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class RepairCloudFolder : ScheduleTaskBase
    {
        /// <summary>
        /// These key strings must match what is stored for the task, since both loading and saving
        /// look values up by them.
        /// </summary>
        private const string Email = "EMAIL";
        private const string FindErrorsOnly = "FIND_ERRORS_ONLY";
        public override string TaskId { get; } = "SCHEDULE_TASK_REPAIR_CLOUD_FOLDERS";

        private string? _email;
        private bool _findErrorsOnly;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<RepairCloudFolder>(this, "Email"));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(3);
                content.AddComponentParameter(4, "Value", _email);
                // The callback is bound to this component, so Blazor re-renders it after _email
                // changes.
                content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _email = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n\r\n");

            builder.OpenComponent<FormGroup>(7);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CheckBox>(9);
                content.AddComponentParameter(10, "Label", LocalizationHelper.Localize<RepairCloudFolder>(this, "FindErrorsOnly"));
                content.AddComponentParameter(11, "Checked", _findErrorsOnly);
                content.AddComponentParameter(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _findErrorsOnly = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Unlike RemoveUsersArchives this loads nothing remotely, so the synchronous override is
        /// enough; StateHasChanged is still needed because this call does not go through Blazor's
        /// own parameter pipeline.
        /// </summary>
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);
            _email = SetStringParameter(Email);
            _findErrorsOnly = SetBooleanParameter(FindErrorsOnly);
            StateHasChanged();
        }

        /// <summary>
        /// Returns exactly two entries, e-mail first, then the find-errors-only flag.
        /// </summary>
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var p1 = GetParameter(_email, Email);
            var p2 = GetParameter(_findErrorsOnly, FindErrorsOnly);
            return [p1, p2];
        }
    }
}
