/*
 * Blazor widget that, on initialization, fetches scheduled-task counts for the current user and
 * package through an injected controller and keeps them in fields for rendering. Filters are
 * filled first, and the fetch runs only when a package is set. Fetch failures are written to the
 * console, other failures are shown as a toast, and in every case the widget is marked loaded and
 * re-rendered.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public partial class ScheduledTasks : WidgetBase
    {
        [Inject]
        protected IScheduledTasksController ScheduledTasksController { get; set; } = null!;
        
        /// <summary>
        /// Set in the finally block, so the widget leaves its loading state even when loading
        /// fails.
        /// </summary>
        private bool _isLoaded;

        private int _totalTasksCount;
        private int _failedTasksCount;
        private int _runningTasksCount;
        private int _completedTasksCount;
        
        private IDictionary<DayOfWeek, int>? _ticketsCountForLastWeek;
        
        protected override async Task OnInitializedAsync()
        {
            try
            {
                FillFilters();

                // With no package, the counts stay at zero and the per-day map stays null.
                if (PackageId != null)
                {
                    // Catching here keeps a failed fetch from reaching the toast below, so it is
                    // only logged.
                    try
                    {
                        var result = await ScheduledTasksController.GetScheduledTasksCount(UserId, PackageId.Value);

                        _totalTasksCount = result.Total;
                        _failedTasksCount = result.Failed;
                        _runningTasksCount = result.Running;
                        _completedTasksCount = result.Completed;
                        // Holds the CompletedForLastWeek values, keyed by day of week.
                        _ticketsCountForLastWeek = result.CompletedForLastWeek;
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine($"Failed to get scheduled tasks count for user {UserId}, package {PackageId}: {exception.Message}");
                    }
                }
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(Js, exception);
            }
            finally
            {
                _isLoaded = true;
                // Requests a render right away, since the loaded flag changes before base
                // initialization is awaited.
                StateHasChanged();
            }

            await base.OnInitializedAsync();
        }
    }
}
