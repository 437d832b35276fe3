/*
 * Binds a parent-supplied parameter model and, once at initialization, replaces its null
 * service-level list with an empty one.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters
{
    public partial class ManagedDevicesSyncTaskParameters : ComponentBase
    {
        [Parameter]
        public ManagedDevicesSyncTaskParametersUi Model { get; set; } = new();

        [Parameter]
        public EventCallback<ManagedDevicesSyncTaskParametersUi> ModelChanged { get; set; }

        protected override void OnInitialized()
        {
            // Parameters are already assigned when this runs, so a parent's model instance is
            // changed in place rather than the default.
            Model.ServiceLevelIds ??= [];
            base.OnInitialized();
        }
    }
}
