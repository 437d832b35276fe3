/*
 * Editor code-behind for shortcut-repair task parameters: the parent passes Model with
 * ModelChanged for two-way binding, and initialization ensures ServiceLevelIds is not null at
 * first render.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters
{
    public partial class RepairSharepointOnlineOneDriveShortcutsTaskParams : ComponentBase
    {
        [Parameter]
        public RepairSharepointOnlineOneDriveShortcutsTaskParamsUi Model { get; set; } = new();
        [Parameter]
        public EventCallback<RepairSharepointOnlineOneDriveShortcutsTaskParamsUi> ModelChanged { get; set; }

        protected override void OnInitialized()
        {
            // Markup bound to the list can then add ids without first creating it.
            Model.ServiceLevelIds ??= [];
            base.OnInitialized();
        }
    }
}
