/*
 * Renders a checkbox for cleaning up unallocated IP addresses and, only while it is ticked, an
 * input for how many days to keep them. Both controls are bound two-way to two private fields.
 * SetParameters fills those fields from a saved parameter array through the base helpers and then
 * requests a re-render. GetParameters turns the same two fields back into a two-element array
 * under the same keys, in checkbox-then-days order.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class MaintenanceIpAddresses : ScheduleTaskBase
    {
        /// <summary>
        /// These keys pair each field with its entry in the parameter array, and SetParameters and
        /// GetParameters must use the same key. If one side changes, a saved value no longer
        /// round-trips.
        /// </summary>
        private const string CleanupUnallocatedIPs = "CLEANUP_UNALLOCATED_IPS";
        private const string DaysToKeepUnallocatedIPs = "DAYS_TO_KEEP_UNALLOCATED_IPS";

        private bool _cleanupUnallocatedIPs;
        private int _daysToKeepUnallocatedIPs;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<FormGroup>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<CheckBox>(2);
                __builder2.AddComponentParameter(3, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(LocalizationHelper.Localize<MaintenanceIpAddresses>(this, "CleanupUnallocatedIPs")));
                __builder2.AddComponentParameter(4, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_cleanupUnallocatedIPs));
                __builder2.AddComponentParameter(5, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _cleanupUnallocatedIPs = __value, _cleanupUnallocatedIPs))));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();

            // The days editor is added to the tree only while the checkbox is ticked. Unticking
            // hides it but leaves _daysToKeepUnallocatedIPs unchanged, and GetParameters still
            // returns that value.
            if (_cleanupUnallocatedIPs)
            {
                __builder.OpenComponent<EditorWithLabel>(6);
                __builder.AddComponentParameter(7, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(LocalizationHelper.Localize<MaintenanceIpAddresses>(this, "DaysToKeepUnallocatedIPs")));
                __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<NumberInput<int>>(9);
                    // Passes a lower bound of 0 to the input, so the intended range is zero or
                    // more days.
                    __builder2.AddComponentParameter(10, "Min", 0);
                    __builder2.AddComponentParameter(11, "Value", _daysToKeepUnallocatedIPs);
                    __builder2.AddComponentParameter(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _daysToKeepUnallocatedIPs = __value, _daysToKeepUnallocatedIPs)));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        public override string TaskId => "SCHEDULE_TASK_MAINTENANCE_IP_ADDRESSES";

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base call comes before the two field reads, which take their values from the
            // base helpers by key.
            base.SetParameters(parameters);
            _cleanupUnallocatedIPs = SetBooleanParameter(CleanupUnallocatedIPs);
            _daysToKeepUnallocatedIPs = SetIntegerParameter(DaysToKeepUnallocatedIPs);
            // Re-renders so the checkbox, and whether the days editor is shown, reflect the values
            // just loaded.
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var cleanupUnallocatedIPsParam = GetParameter(_cleanupUnallocatedIPs, CleanupUnallocatedIPs);
            var daysToKeepUnallocatedIPs = GetParameter(_daysToKeepUnallocatedIPs, DaysToKeepUnallocatedIPs);
            return new[] { cleanupUnallocatedIPsParam, daysToKeepUnallocatedIPs };
        }
    }
}
