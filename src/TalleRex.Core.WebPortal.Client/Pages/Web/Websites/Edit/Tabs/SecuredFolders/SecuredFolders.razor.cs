/*
 * Code-behind for a website-edit tab that manages secured users, folders and groups and switches
 * the secured-folders feature on or off. Each delete asks for confirmation, calls
 * IWebsiteController, then reloads the matching table. Add/edit actions do not navigate here; they
 * build a URL and pass it to the parent through NavigateRequested. The install toggle calls the
 * controller and then raises OnWebsiteSettingsChanged so the parent can refresh Website. Loading
 * fields are set and rendered before each server call and cleared in a finally block.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SecuredFolders;

public partial class SecuredFolders: ComponentBase
{
    #region Variables ///////////////////////////////////////////////////////////////////
    
    private ModalDialog? _helpModal;
    /// <summary>
    /// Table references are dereferenced with ! after a delete, so they must be assigned before any
    /// delete runs; if one is null, the exception is caught and shown as the delete error toast.
    /// </summary>
    private ISimpleTable? _userTable;
    private ISimpleTable? _folderTable;
    private ISimpleTable? _groupTable;
    
    /// <summary>
    /// True only while an install or uninstall call is in progress, covering the time between the
    /// confirmation and the parent refresh.
    /// </summary>
    private bool _isButtonLoading;
    /// <summary>
    /// Holds the name of the user row being deleted, or null when none is; the markup can compare
    /// each row against it to show a per-row loading state.
    /// </summary>
    private string? _userNameForDeleteLoading;
    private string? _folderPathForDeleteLoading;
    private string? _groupNameForDeleteLoading;

    #endregion

    #region Injects /////////////////////////////////////////////////////////////////////

    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<SecuredFolders> Loc { get; set; } = null!;
    
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    #endregion

    #region Parameters //////////////////////////////////////////////////////////////////

    /// <summary>
    /// Id of the website account in the control panel.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }
    
    /// <summary>
    /// Website that is being edited.
    /// </summary>
    [Parameter]
    public WebsiteUi? Website { get; set; }
    
    /// <summary>
    /// Event callback that is called when the website settings are changed.
    /// This is used to refresh the website settings in the parent component.
    /// </summary>
    [Parameter]
    public EventCallback OnWebsiteSettingsChanged { get; set; }
    
    /// <summary>
    /// Event callback that is called when a navigation action is requested from the tabs.
    /// </summary>
    [Parameter]
    public EventCallback<string> NavigateRequested { get; set; }

    #endregion

    #region Buttons Actions /////////////////////////////////////////////////////////////

    /// <summary>
    /// If the confirmation is declined, no server call is made and the finally block still clears
    /// the marker. Any failure in the confirm, delete or reload steps ends in a single localized
    /// error toast.
    /// </summary>
    private async Task DeleteUser(string userName)
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(Js, Loc["DeleteUserConfirm"]))
            {
                _userNameForDeleteLoading = userName;
                // Renders the row's loading state before the delete call is awaited.
                StateHasChanged();

                // With no Website, the id falls back to 0 rather than skipping the call.
                await WebsiteController.DeleteSecuredUser(Website?.Id ?? 0, userName);
                await _userTable!.Reload(false);
            }
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, Loc["DeleteUserError"]);
        }
        finally
        {
            _userNameForDeleteLoading = null;
        }
    }

    /// <summary>
    /// Follows the same confirm, mark, delete, reload and clear sequence as DeleteUser, but uses
    /// the folder path as the row key.
    /// </summary>
    private async Task DeleteFolder(string folderPath)
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(Js, Loc["DeleteFolderConfirm"]))
            {
                _folderPathForDeleteLoading = folderPath;
                StateHasChanged();

                await WebsiteController.DeleteSecuredFolder(Website?.Id ?? 0, folderPath);
                await _folderTable!.Reload(false);
            }
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, Loc["DeleteFolderError"]);
        }
        finally
        {
            _folderPathForDeleteLoading = null;
        }
    }

    /// <summary>
    /// Follows the same sequence as DeleteUser, keyed by group name and reloading the group table.
    /// </summary>
    private async Task DeleteGroup(string groupName)
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(Js, Loc["DeleteGroupConfirm"]))
            {
                _groupNameForDeleteLoading = groupName;
                StateHasChanged();

                await WebsiteController.DeleteSecuredGroup(Website?.Id ?? 0, groupName);
                await _groupTable!.Reload(false);
            }
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, Loc["DeleteGroupError"]);
        }
        finally
        {
            _groupNameForDeleteLoading = null;
        }
    }

    /// <summary>
    /// Leaves navigation to the parent tab host instead of using the injected NavigationManager.
    /// </summary>
    private Task NavigateToAddEditUser(string? userName)
    {
        return NavigateRequested.InvokeAsync(GetAddEditUserUrl(userName));
    }

    private string GetAddEditUserUrl(string? userName)
    {
        // PackageId is passed both as the route argument and as a query parameter. The three URL
        // builders differ only in the target control and in what value goes into Websites_Name.
        return UrlInfo.BuildUrl(Control.SpaceWebSites_AddEditWebUser, packageId: PackageId, queryParams: new QueryParams
        {
            { QueryParam.PackageId, PackageId.ToString() },
            { QueryParam.Websites_ItemId, Website?.Id.ToString() },
            { QueryParam.Websites_Name, userName }
        });
    }

    private Task NavigateToAddEditFolder(string? folderPath)
    {
        return NavigateRequested.InvokeAsync(GetAddEditFolderUrl(folderPath));
    }

    private string GetAddEditFolderUrl(string? folderPath)
    {
        return UrlInfo.BuildUrl(Control.SpaceWebSites_AddEditWebFolder, packageId: PackageId, queryParams: new QueryParams
        {
            { QueryParam.PackageId, PackageId.ToString() },
            { QueryParam.Websites_ItemId, Website?.Id.ToString() },
            { QueryParam.Websites_Name, folderPath }
        });
    }

    private Task NavigateToAddEditGroup(string? groupName)
    {
        return NavigateRequested.InvokeAsync(GetAddEditGroupUrl(groupName));
    }

    private string GetAddEditGroupUrl(string? groupName)
    {
        return UrlInfo.BuildUrl(Control.SpaceWebSites_AddEditWebGroup, packageId: PackageId, queryParams: new QueryParams
        {
            { QueryParam.PackageId, PackageId.ToString() },
            { QueryParam.Websites_ItemId, Website?.Id.ToString() },
            { QueryParam.Websites_Name, groupName }
        });
    }

    /// <summary>
    /// A confirmation is shown only when installing on IIS and either Windows authentication is on
    /// or AspNetInstalled does not end with "I". A null AspNetInstalled counts as not ending with
    /// "I". For example, an IIS site with the feature not installed, Windows authentication off and
    /// AspNetInstalled "2I" installs with no prompt. Uninstalling never prompts.
    /// </summary>
    private async Task InstallUninstallFolders()
    {
        try
        {
            if (Website is null)
            {
                return;
            }
            bool confirm = false;

            bool confirmWasShown = false;
            if (!Website.SecuredFoldersInstalled && Website.IsIIS)
            {
                if (Website.EnableWindowsAuthentication || !(Website.AspNetInstalled?.EndsWith("I") ?? false))
                {
                    confirmWasShown = true;
                    confirm = await JsHelper.ConfirmYesNo(Js, Loc["InstallFoldersConfirm"]);
                }
            }

            // Equivalent to running when no prompt was shown or the prompt was accepted.
            if (confirmWasShown && confirm || !confirmWasShown)
            {
                _isButtonLoading = true;
                StateHasChanged();

                // The branch is chosen from the current state, so one method serves as both enable
                // and disable.
                if (Website.SecuredFoldersInstalled)
                {
                    await WebsiteController.UninstallSecuredFolders(Website.Id);
                }
                else
                {
                    await WebsiteController.InstallSecuredFolders(Website.Id);
                }
                // The parent reloads the website, which updates SecuredFoldersInstalled and
                // therefore the button label.
                await OnWebsiteSettingsChanged.InvokeAsync();
            }
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, Loc["InstallFoldersError"]);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    /// <summary>
    /// Requires Website to be non-null. The label reflects the current installed state, so it shows
    /// the action the next click will perform.
    /// </summary>
    private string GetButtonName()
    {
        if (Website!.SecuredFoldersInstalled)
        {
            return Loc["DisableFolders"];
        }
        return Loc["EnableFolders"];
    }

    #endregion
}
