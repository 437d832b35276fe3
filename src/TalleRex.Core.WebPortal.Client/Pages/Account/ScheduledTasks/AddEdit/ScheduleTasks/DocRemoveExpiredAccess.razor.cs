/*
 * Renders one integer input for the deletion delay in days and maps it to and from the
 * DELETION_DELAY_DAYS task parameter. SetParameters reads the value after the base call and
 * re-renders. GetParameters returns it as a one-entry array. Unlike DiagnosticBundlePurge, no Min
 * is passed to the input.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    /// <summary>
    /// Configuration component for the 'Remove Expired Access' scheduled task
    /// (SCHEDULE_TASK_DOCUMENTATION_REMOVE_EXPIRED_ACCESS). The only parameter is the deletion delay in days.
    /// </summary>
    public class DocRemoveExpiredAccess : ScheduleTaskBase
    {
        #region Fields

        /// <summary>
        /// Parameter key used both when reading the delay and when writing it back.
        /// </summary>
        private const string DeletionDelayDays = "DELETION_DELAY_DAYS";

        /// <summary>
        /// Holds 0 until SetParameters assigns it or the user edits the input.
        /// </summary>
        private int _deletionDelayDays;

        #endregion

        #region Properties

        public override string TaskId { get; } = "SCHEDULE_TASK_DOCUMENTATION_REMOVE_EXPIRED_ACCESS";

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<DocRemoveExpiredAccess>(this, "DeletionDelayDays"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                // With no Min set, any integer NumberInput accepts is stored.
                content.OpenComponent<NumberInput<int>>(3);
                content.AddComponentParameter(4, "Value", _deletionDelayDays);
                // Each change is stored as is; the EventCallback receiver makes Blazor re-render
                // this component.
                content.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => { _deletionDelayDays = value; }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            // Read only after the base call has taken the parameter array.
            _deletionDelayDays = SetIntegerParameter(DeletionDelayDays);
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Returns a single parameter holding the current delay.
            return new[]
            {
                GetParameter(_deletionDelayDays, DeletionDelayDays)
            };
        }

        #endregion
    }
}
