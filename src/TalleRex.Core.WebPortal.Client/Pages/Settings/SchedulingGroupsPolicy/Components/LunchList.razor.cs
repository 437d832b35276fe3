/*
 * Code-behind for a Blazor component that lists lunch-type scheduling group settings for the user
 * taken from the userId query parameter. On initialization, a current user who is not an
 * administrator gets an error toast, is logged out and is sent to the login page. Creating or
 * editing navigates to URLs built for UserId. Deleting asks for confirmation, calls the controller
 * and then reloads the table.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public partial class LunchList
{
    /// <summary>
    /// DeleteItem dereferences this with the null-forgiving operator, so it must be set before any
    /// delete runs.
    /// </summary>
    private SimpleTable<Dto.Settings.SchedulingGroups.SchedulingGroupSettingsModelExt> _table;

    [Inject]
    private NavigationManager NavManager { get; set; }

    [Inject]
    private IStringLocalizer<LunchList> Loc { get; set; }

    [Inject]
    private ISchedulingGroupsController SchedulingGroupsController { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private Services.AuthStateProvider Auth { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    private void CreateItem()
    {
        NavManager.NavigateTo(BuildEditUrl(0));
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var curUser = await Auth.GetCurrentUser();
        if (curUser.Role != UserRoleUi.Administrator)
        {
            await JsHelper.ToastError(Js, Loc["UnauthorizedAccess"]);
            await Auth.Logout();
            await Task.Delay(100);
            NavManager.NavigateTo(UrlInfoAddressHelper.Login);
        }
    }

    private async Task DeleteItem(int id)
    {
        try
        {
            // Nothing is deleted unless the user answers yes. An exception from the confirmation,
            // the delete or the reload goes to the error toast, so the success toast shows only
            // when every step finished.
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<LunchList>(this, "DeleteConfirm")))
            {
                await SchedulingGroupsController.DeleteSchedulingGroup(UserId, id);
                await _table!.Reload(true);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private static string FormatTime(DateTime? time)
    {
        // "t" is the current culture's short time pattern, such as 13:30 or 1:30 PM. A null time
        // gives an empty string.
        return time?.ToString("t") ?? string.Empty;
    }

    private string BuildEditUrl(int id)
    {
        // An id of 0 means a new item, so the add URL carries the Lunch type. Any other id, such
        // as 42, builds the edit URL with Id=42 in the query.
        if (id == 0)
        {
            var queryParams = new QueryParams()
            {
                { QueryParam.Type, $"{Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType.Lunch}" }
            };
            return UrlInfo.BuildUrl(WebPortal.Shared.Consts.Control.SchedulingGroupsSettings_Add, UserId, queryParams: queryParams);
        }
        return UrlInfo.BuildUrl(WebPortal.Shared.Consts.Control.SchedulingGroupsSettings_Edit, UserId,
            queryParams: new QueryParams {{ QueryParam.Id, id.ToString() }});
    }
}
