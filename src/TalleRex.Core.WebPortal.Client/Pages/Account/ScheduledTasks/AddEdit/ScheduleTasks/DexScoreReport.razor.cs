/*
 * Renders one text box for report recipients and maps its text to and from the RECIPIENTS task
 * parameter. SetParameters lets the base class take the parameter array before reading the value.
 * GetParameters returns the text exactly as typed, with no parsing or validation of the recipient
 * list here.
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
    /// <summary>
    /// Configures the scheduled task that produces DEX score reports for the configured recipients.
    /// </summary>
    public class DexScoreReport : ScheduleTaskBase
    {
        #region Fields

        /// <summary>
        /// Parameter key used both when reading the recipients and when writing them back.
        /// </summary>
        private const string Recipients = "RECIPIENTS";

        /// <summary>
        /// Raw recipient text; null until SetParameters assigns it or the user types.
        /// </summary>
        private string _recipients;

        #endregion

        #region Properties

        public override string TaskId { get; } = "SCHEDULE_TASK_DEX_SCORE_REPORT";

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<DexScoreReport>(this, "Recipients"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(3);
                content.AddComponentParameter(4, "Value", _recipients);
                // Each change is stored as is; the EventCallback receiver makes Blazor re-render
                // this component afterwards.
                content.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => { _recipients = value; }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base call comes first, before SetStringParameter reads the value.
            base.SetParameters(parameters);

            _recipients = SetStringParameter(Recipients);
            // Re-renders so the text box shows the loaded value.
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Returns a single parameter holding the current text.
            return new[]
            {
                GetParameter(_recipients, Recipients)
            };
        }

        #endregion
    }
}
