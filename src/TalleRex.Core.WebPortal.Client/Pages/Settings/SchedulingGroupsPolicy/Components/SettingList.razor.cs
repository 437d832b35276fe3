/*
 * Shows an administrator the scheduling group settings of the user named by the "userId" query
 * value. On initialization, a current user who is not an Administrator gets an error toast, is
 * logged out and is sent to the login page. LoadGroups fetches that user's groups and drops those
 * of type New. DeleteItem asks for confirmation, deletes the group, reloads the table and shows a
 * success toast. BuildEditUrl gives the add route for id 0, which CreateItem uses, and the edit
 * route for any other id.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public partial class SettingList
{
    /// <summary>
    /// This value scopes every controller call and built URL, and it stays 0 when the query value
    /// is absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// May be null before the table renders, and DeleteItem reloads it after a delete.
    /// </summary>
    private SimpleTable<SchedulingGroupSettingsModel>? _table;

    private async Task<SchedulingGroupSettingsModel[]> LoadGroups()
    {
        var schedulingGroups = await SchedulingGroupsController.GetSchedulingGroups(UserId);

        return schedulingGroups.Where(g => g.Type != SchedulingGroupSettingsType.New).ToArray();
    }

    private void CreateItem()
    {
        NavManager.NavigateTo(BuildEditUrl(0), false);
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Only the Administrator role passes, and the check runs after base initialization.
        if ((await Auth.GetCurrentUser()).Role != UserRoleUi.Administrator)
        {
            await JsHelper.ToastError(Js, Loc["UnauthorizedAccess"]); 
            await Auth.Logout();
            await Task.Delay(100);
            NavManager.NavigateTo(UrlInfoAddressHelper.Login, false);
        }
    }

    private async Task DeleteItem(int id)
    {
        try
        {
            // Nothing is deleted unless the user answers yes.
            if (await JsHelper.ConfirmYesNo(Js, this.Localize("DeleteConfirm")))
            {
                await SchedulingGroupsController.DeleteSchedulingGroup(UserId, id);
                await _table?.Reload(true)!;
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (System.Exception e)
        {
            // A failure in the confirmation, the delete or the reload ends here as an error toast,
            // so the success toast is not shown.
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private string BuildEditUrl(int id)
    {
        // For example, id 0 yields the add URL with empty query parameters, while id 5 yields the
        // edit URL with Id set to "5".
        return id == 0
            ? UrlInfo.BuildUrl(Control.SchedulingGroupsSettings_Add, UserId, queryParams: new QueryParams())
            : UrlInfo.BuildUrl(Control.SchedulingGroupsSettings_Edit, UserId, queryParams: new QueryParams
            {
                { QueryParam.Id, id.ToString() }
            });
    }
}
