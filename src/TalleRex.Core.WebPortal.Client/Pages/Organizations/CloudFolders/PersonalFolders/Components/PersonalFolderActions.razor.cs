/*
 * Applies one bulk action, chosen in the component's state, to the selected personal folders or
 * accounts of one organization item. ApplyAction either runs an action directly or opens a modal
 * dialog; SetDriveLetters and DeletePersonalFolder are not reached from it. Each action method
 * follows the same flow. It sets _isSaving, shows a spinner and sends one request per item in
 * order. It then toasts the result and raises ActionCompleted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.PersonalFolders.Components;

public partial class PersonalFolderActions
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;

    [Inject]
    public IPersonalFolderController PersonalFolderController { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int[]? AccountIds { get; set; }

    [Parameter]
    public string[]? FolderNames { get; set; }

    [Parameter]
    public EventCallback ActionCompleted { get; set; }

    /// <summary>
    /// Starts at None, which matches no case in ApplyAction, so applying without a choice does
    /// nothing.
    /// </summary>
    private PersonalFolderAction? _selectedPersonalFolderAction = PersonalFolderAction.None;

    private ModalDialog? _setFolderDriveLetterDialog;

    private ModalDialog? _deleteFolderDialog;

    /// <summary>
    /// Only SetDriveLetters reads this; while it is null that method sends nothing and does not
    /// raise ActionCompleted.
    /// </summary>
    private string? _driveLetter;

    /// <summary>
    /// Set for the span of an action's requests and cleared in each finally block, so a failed
    /// request still resets it.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Passed unchanged to every DeleteFolder call, so one choice applies to all selected accounts.
    /// </summary>
    private bool _deleteFolder;

    private async Task ApplyAction()
    {
        switch (_selectedPersonalFolderAction)
        {
            case PersonalFolderAction.SetDriveMap:
                // If the dialog reference is not set yet, this awaits a completed task, so the
                // case does nothing instead of throwing.
                await (_setFolderDriveLetterDialog?.OpenDialog() ?? Task.CompletedTask);
                break;
            case PersonalFolderAction.MakeShared:
                await SetFolderAsShared();
                break;
            case PersonalFolderAction.Delete:
                await (_deleteFolderDialog?.OpenDialog() ?? Task.CompletedTask);
                break;
            case PersonalFolderAction.FixPermissions:
                await FixPermissions();
                break;
        }
    }
        
    private async Task FixPermissions()
    {
        if(FolderNames is {Length: > 0})
        {
            _isSaving = true;
            // The spinner is disposed when this block exits, which is after the toast and the
            // completion callback below.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                // Requests run one at a time. The first exception leaves the loop, so later
                // folders are skipped and only the error toast shows.
                foreach(var folderName in FolderNames)
                    await EnterpriseStorageFoldersController.FixFolderPermissions(OrgItemId, folderName);
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
            }

            // Raised after a failure too: the folders handled before it are already changed, so
            // the list reloads. Only a run without errors shows the success toast.
            await ActionCompleted.InvokeAsync();
        }
    }
        
    /// <summary>
    /// Uses AccountIds, not FolderNames. A null or empty array skips the spinner, the requests and
    /// ActionCompleted alike.
    /// </summary>
    private async Task SetFolderAsShared()
    {
        if(AccountIds is {Length: > 0})
        {
            _isSaving = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                foreach (var accountId in AccountIds)
                    await EnterpriseStorageFoldersController.SetPersonalFolderAsShared(OrgItemId, accountId);
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
            }

            // As in FixPermissions, this is raised whether or not a request failed.
            await ActionCompleted.InvokeAsync();
        }
    }

    private async Task SetDriveLetters()
    {
        // Both a selection and a drive letter are required. With two accounts and a letter set,
        // two sequential requests go out carrying that same letter.
        if(AccountIds is {Length: > 0} && _driveLetter != null)
        {
            _isSaving = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                foreach(var accountId in AccountIds)
                    await EnterpriseStorageFoldersController.SetPersonalFolderDriveLetters(OrgItemId, accountId, _driveLetter);
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
            }

            await ActionCompleted.InvokeAsync();
        }
    }

    /// <summary>
    /// Same flow as SetDriveLetters, but it calls PersonalFolderController rather than
    /// EnterpriseStorageFoldersController.
    /// </summary>
    private async Task DeletePersonalFolder()
    {
        if(AccountIds is {Length: > 0})
        {
            _isSaving = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                foreach(var accountId in AccountIds)
                    await PersonalFolderController.DeleteFolder(OrgItemId, accountId, _deleteFolder);
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
            }

            await ActionCompleted.InvokeAsync();
        }
    }
}
