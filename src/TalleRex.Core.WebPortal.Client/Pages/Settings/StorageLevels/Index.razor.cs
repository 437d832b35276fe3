/*
 * Lists storage space levels in a table and lets the user delete them. It also builds the links to
 * the add and edit pages. Deletion asks the user to confirm through JavaScript interop, then calls
 * the controller, reloads the table and shows a toast.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageLevels;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-levels/index")]
public partial class Index
{
    #region Fields

    private readonly StorageSpaceLevelsTableFilter _filter = new();
    /// <summary>
    /// Must hold the live table before DeleteItem runs, because a successful delete calls Reload on
    /// it.
    /// </summary>
    private SimpleTable<StorageSpaceLevelUi> _table = null!;

    #endregion

    #region Properties

    [Inject]
    public IStorageSpaceLevelsController StorageSpaceLevelsController { get; set; } = null!;

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    #endregion

    #region Methods

    /// <summary>
    /// Sends id -1 in the query string. This keeps it apart from 0, which Edit's Id keeps when the
    /// query has no id.
    /// </summary>
    private static string BuildCreateStorageSpaceLevelUrl()
    {
        return UrlInfo.BuildUrl(Control.StorageSpaceLevels_Add, queryParams: new()
        {
            { QueryParam.Id, "-1" },
        });
    }

    private static string BuildStorageSpaceEditPageUrl(int storageSpaceLevelId)
    {
        // The id is formatted with the current culture, so the digits follow the user's locale.
        return UrlInfo.BuildUrl(Control.StorageSpaceLevels_Edit, queryParams: new()
        {
            { QueryParam.Id, storageSpaceLevelId.ToString(CultureInfo.CurrentCulture) },
        });
    }

    private async Task DeleteItem(int storageSpaceLevelId)
    {
        // The user is asked to confirm before the id is checked, so an id of 0 still shows the
        // dialog but deletes nothing.
        var yes = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "DeleteItemConfirmation"));
        if (storageSpaceLevelId == 0 || !yes)
        {
            return;
        }

        // The table reloads only after the delete succeeds. Any exception from the delete, the
        // reload or the success toast is shown as an error toast and is not rethrown.
        try
        {
            await StorageSpaceLevelsController.DeleteStorageSpaceLevel(storageSpaceLevelId);
            await _table.Reload();
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "SuccessfullyDeletedItem"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
    #endregion
}
