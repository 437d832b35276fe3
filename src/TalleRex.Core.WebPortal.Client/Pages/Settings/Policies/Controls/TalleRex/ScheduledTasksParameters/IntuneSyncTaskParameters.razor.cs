/*
 * Blazor code-behind for a task-parameter editor whose parent-supplied model gets a non-null
 * service-level list on first initialization.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters
{
    public partial class IntuneSyncTaskParameters : ComponentBase
    {
        [Parameter]
        public IntuneSyncTaskParametersUi Model { get; set; } = new();
        [Parameter]
        public EventCallback<IntuneSyncTaskParametersUi> ModelChanged { get; set; }



        protected override void OnInitialized()
        {
            Model.ServiceLevelIds ??= [];
            base.OnInitialized();
        }
    }
}
