/*
 * Renders two integer inputs, a retention in days and an hour count for abandoned uploads, each
 * followed by a localized hint, and maps them to and from the NUMBER_OF_DAYS and
 * ABANDONED_UPLOAD_HOURS task parameters. SetParameters reads both values after the base call,
 * then re-renders. GetParameters returns them as a two-entry array in the same order. A Min of 1
 * is passed to each input, while SetParameters assigns the stored values as read.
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
    /// Configuration component for the diagnostic bundle purge scheduled task.
    /// </summary>
    public class DiagnosticBundlePurge : ScheduleTaskBase
    {
        #region Fields

        /// <summary>
        /// Parameter key for the retention in days, used for both reading and writing.
        /// </summary>
        private const string NumberOfDays = "NUMBER_OF_DAYS";
        /// <summary>
        /// Parameter key for the abandoned upload hours, used for both reading and writing.
        /// </summary>
        private const string AbandonedUploadHours = "ABANDONED_UPLOAD_HOURS";

        /// <summary>
        /// Holds 0 until SetParameters assigns it or the user edits the input.
        /// </summary>
        private int _numberOfDays;
        /// <summary>
        /// Holds 0 until SetParameters assigns it or the user edits the input.
        /// </summary>
        private int _abandonedUploadHours;

        #endregion

        #region Properties

        public override string TaskId { get; } = "SCHEDULE_TASK_DIAGNOSTIC_BUNDLE_PURGE";

        #endregion

        #region Rendering

        /// <summary>
        /// Sequence numbers run 0 to 22 across both editor groups, so every frame in this method
        /// has its own constant number for Blazor's diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<DiagnosticBundlePurge>(this, "NumberOfDays"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<int>>(3);
                // The lower bound is handed to NumberInput; any enforcement of it is done by that
                // component.
                content.AddComponentParameter(4, "Min", 1);
                content.AddComponentParameter(5, "Value", _numberOfDays);
                content.AddComponentParameter(6, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => { _numberOfDays = value; }));
                content.CloseComponent();
                // Whitespace markup between the input and its hint.
                content.AddMarkupContent(7, "\r\n    ");
                content.OpenElement(8, "small");
                content.AddAttribute(9, "class", "form-text text-muted");
                // The hint text comes from its own localization key, the label key plus ".Hint".
                content.AddContent(10, LocalizationHelper.Localize<DiagnosticBundlePurge>(this, "NumberOfDays.Hint"));
                content.CloseElement();
            }));
            builder.CloseComponent();
            // Separates the two editor groups in the markup.
            builder.AddMarkupContent(11, "\r\n");
            builder.OpenComponent<EditorWithLabel>(12);
            builder.AddComponentParameter(13, "Label", LocalizationHelper.Localize<DiagnosticBundlePurge>(this, "AbandonedUploadHours"));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<int>>(15);
                content.AddComponentParameter(16, "Min", 1);
                content.AddComponentParameter(17, "Value", _abandonedUploadHours);
                // Changes are stored as is; the EventCallback receiver makes Blazor re-render this
                // component.
                content.AddComponentParameter(18, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => { _abandonedUploadHours = value; }));
                content.CloseComponent();
                content.AddMarkupContent(19, "\r\n    ");
                content.OpenElement(20, "small");
                content.AddAttribute(21, "class", "form-text text-muted");
                content.AddContent(22, LocalizationHelper.Localize<DiagnosticBundlePurge>(this, "AbandonedUploadHours.Hint"));
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            // Both values are read only after the base call has taken the parameter array.
            _numberOfDays = SetIntegerParameter(NumberOfDays);
            _abandonedUploadHours = SetIntegerParameter(AbandonedUploadHours);
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Entry order matches the order of the inputs on the form.
            return new[]
            {
                GetParameter(_numberOfDays, NumberOfDays),
                GetParameter(_abandonedUploadHours, AbandonedUploadHours)
            };
        }

        #endregion
    }
}
