/*
 * Edits the single start-date setting of the Azure IoT messages scheduled task through one date
 * input. The date starts as the current local time, and SetParameters replaces it with the stored
 * value under the START_DATE key. GetParameters returns it as the only parameter, writing
 * DateTime.MinValue when the input was cleared.
 */
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <inheritdoc />
public class AzureIoTMessages : ScheduleTaskBase
{
        private const string StartDate = "START_DATE";
        
        /// <summary>
        /// Nullable because the date input can be cleared; the initial value is the local time at
        /// which the component is created.
        /// </summary>
        private DateTime? _startDate = DateTime.Now;
        
        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            // nameof gives the localization key "StartDate", not the stored key "START_DATE".
            __builder.AddComponentParameter(1, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzureIoTMessages>(this, nameof(StartDate), (string?)null)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(3);
                                          __builder2.AddComponentParameter(4, "Value", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_startDate));
                                          __builder2.AddComponentParameter(5, "ValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DateTime?>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _startDate = __value, _startDate)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
        }
        
        /// <inheritdoc />
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            // Reading here and writing in GetParameters both pass false as the last argument, so
            // keep the two calls in step when changing either.
            _startDate = SetDateTimeParameter(StartDate, false);
            StateHasChanged();
        }

        /// <inheritdoc />
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // A cleared input becomes DateTime.MinValue, so a parameter is returned even when no
            // date is chosen and a null date is never written.
            var annualOption = GetParameter((_startDate ?? DateTime.MinValue), StartDate, false);
            return [annualOption];
        }
        
        /// <inheritdoc />
        public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_IOT_MESSAGES";
    }
