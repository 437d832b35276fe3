/*
 * Page for the scheduled tasks tab of a notification group, built on NotificationGroupEditBase. It
 * sets CurrentTab before base initialization and overrides InitializeAsync with no extra loading.
 * It also supplies a paged loader for the task table and a link builder for each row. The loader
 * requests the tasks for NotificationGroupId through Controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/notification-groups/scheduled-tasks")]
    public partial class NotificationGroupScheduledTasks : NotificationGroupEditBase
    {
        /// <summary>
        /// CurrentTab is assigned first so it already holds the scheduled tasks tab when base
        /// initialization runs.
        /// </summary>
        protected override void OnInitialized()
        {
            CurrentTab = NotificationGroupTabs.ScheduledTasks;

            base.OnInitialized();
        }

        protected override async Task InitializeAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Each row links to the task edit page, passing the user id, the task's own package id and
        /// its schedule id as a query parameter.
        /// </summary>
        private string BuildViewTaskUrl(ScheduleInfoUi scheduleInfo)
        {
            return UrlInfo.BuildUrl(Control.ScheduledTasks_Edit, userId: UserId, packageId: scheduleInfo.PackageId, queryParams: new() {
                { QueryParam.ScheduledTasks_ScheduleId, scheduleInfo.ScheduleId.ToString() }
            });
        }

        private async Task<SimpleTablePagedData<ScheduleInfoUi>> GetScheduledTasks(SimpleTablePagedFilter filter)
        {
            try
            {
                // The table filter is converted with ToDto before the request, and the reply is
                // shaped into table data by TableDataHelper.
                return await Helpers.TableDataHelper.ForSimpleTable(Controller.GetNotificationGroupScheduledTasks(NotificationGroupId, filter.ToDto()));
            }
            catch (Exception e)
            {
                // Any exception from the request or conversion is shown as a toast, and the method
                // then returns an empty paged result instead of rethrowing.
                await Helpers.ErrorHelper.ToastError(Js, e);
            }

            return new();
        }
    }
}
