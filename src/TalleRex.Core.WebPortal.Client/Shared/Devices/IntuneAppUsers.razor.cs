/*
 * Loads the account ids assigned to an Intune app for an optional org item into Model, lets the
 * page edit them, and saves them through the cascaded BackgroundActions runner. After a successful
 * save, it either goes back to the parent control's URL or reloads the ids and refreshes the user
 * list's statuses. Load and save failures are shown as localized error toasts instead of being
 * thrown.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class IntuneAppUsers : ComponentBase
{
    /// <summary>
    /// Cleared after the first load even when it fails, because LoadData catches its own
    /// exceptions.
    /// </summary>
    private bool _isLoading = true;
    private bool _isUpdating;
    private SubmitButtonsPanel _buttonsPanel;
    private IntuneAppUsersList _usersList;
    [Inject] private IApplicationsController ApplicationsController { get; set; }
    [Inject] private CommonJS CommonJs { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Starts empty so it is never null before loading; a failed load keeps the previous list.
    /// </summary>
    private List<int> Model { get; set; } = new();
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public int IntuneAppId { get; set; }
    [Parameter, EditorRequired] public Control ParentControl { get; set; }
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            Model = await ApplicationsController.GetAccountIdsByIntuneAppId(OrgItemId, IntuneAppId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e,
                LocalizationHelper.Localize<IntuneAppUsers>(this, "Error.LoadUsers"));
        }
    }

    private async Task HandleSubmit()
    {
        _isUpdating = true;

        try
        {
            // Any exception from the save lands in the catch below, so the navigation or reload
            // that follows happens only after a successful save.
            await BackgroundActions.RunActionAsync(async () =>
                {
                    await ApplicationsController.SaveIntuneAppUsers(OrgItemId, IntuneAppId, Model);
                },
                LocalizationHelper.Localize<IntuneAppUsers>(this, "Init.UpdateUsers"),
                LocalizationHelper.Localize<IntuneAppUsers>(this, "Success.UpdateUsers"));

            // The buttons panel records which submit button was used, which picks between leaving
            // the page and staying on it.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, orgItemId: OrgItemId));
            }
            else
            {
                await LoadData();

                // The list reference can still be null if that child has not rendered, so the
                // status refresh is skipped then.
                if (_usersList != null)
                {
                    await _usersList.ReloadStatuses();
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e,
                LocalizationHelper.Localize<IntuneAppUsers>(this, "Error.UpdateUsers"));
        }
        finally
        {
            // Runs on success and on failure, so the updating flag never stays set after a failed
            // save.
            _isUpdating = false;
        }
    }
}
