/*
 * Blazor page that lists a user's notification groups in a paged table and lets the user delete a
 * group. The table fetches each page through GetNotificationGroups, which sends the query-string
 * user id and the table's filter to the injected controller. DeleteNotificationGroup asks for
 * confirmation, deletes through the same controller, shows a success toast and reloads the table.
 * Errors on either path are shown as error toasts and are not rethrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/notification-groups/index")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Bound from the userId query value, so it stays 0 when the query omits it.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }

        /// <summary>
        /// Used here only to reload the rows after a successful delete.
        /// </summary>
        private SimpleTable<NotificationGroupUi> _table = null!;

        [Inject] private INotificationGroupsController Controller { get; set; } = null!;
        [Inject] private IJSRuntime Js { get; set; } = null!;

        private async Task DeleteNotificationGroup(int groupId, string name)
        {
            // Cancelling the confirmation returns before the controller is called.
            if (!await JsHelper.Confirm(Js,
                    string.Format(LocalizationHelper.Localize<Index>(this, "Confirm.DeleteGroup"), name)))
            {
                return;
            }

            try
            {
                await Controller.DeleteNotificationGroup(groupId);
                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.Localize<Index>(this, "NotificationGroupDeletedSuccessfully"));
                if (_table != null) await _table.Reload(true);
            }
            catch (Exception exception)
            {
                // Any exception from the delete, the success toast or the reload ends up here.
                await ErrorHelper.ToastError(Js, exception);
            }
        }

        private async Task<SimpleTablePagedData<NotificationGroupUi>> GetNotificationGroups(
            SimpleTablePagedFilter filter)
        {
            try
            {
                return await TableDataHelper.ForSimpleTable(Controller.GetNotificationGroups(UserId, filter.ToDto()));
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }

            // After a failed fetch the table gets an empty page in place of an exception.
            return new SimpleTablePagedData<NotificationGroupUi>();
        }

        private string GetRecipients(NotificationGroupPeerUi[]? recipients)
        {
            // Null or empty input gives an empty string; otherwise the emails are joined, so
            // recipients a and b give "a, b".
            if (recipients is null || !recipients.Any()) return string.Empty;

            return string.Join(", ", recipients?.Select(r => r.Email) ?? Array.Empty<string>());
        }
    }
}
