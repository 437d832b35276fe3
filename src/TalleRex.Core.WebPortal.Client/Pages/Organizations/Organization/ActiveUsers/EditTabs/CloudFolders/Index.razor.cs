/*
 * Runs the cloud-folders tab of an active user's edit page, where a personal folder can be
 * created, bound to an existing folder, updated, deleted, made shared or have its permissions
 * fixed. Reload is the single refresh path: it checks the users domain, asks whether the folder is
 * missing on disk, and only then fetches the folder and the organization's space figures. Save
 * picks create, bind or update by whether a folder was loaded and by the chosen creation action,
 * validating the matching form first. Every action button runs behind a spinner, reports through
 * toasts, and most of them end with Reload so the page reflects server state.
 */
#pragma warning disable BL0005

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.CloudFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/cloud-folders")]
public partial class Index
{
    private bool _isLoading = true;
    private bool _deleteFolder;

    /// <summary>
    /// Filled only once UseExisting is chosen, with each folder name used as both key and label.
    /// </summary>
    private DropdownSelectorItem<string>[] _existingFoldersSelector = [];
    private bool _isSaving;
    private ModalDialog _confirmDeleteModalRef;
    /// <summary>
    /// Drives Save and the lazy load in OnAfterRenderAsync; NoChange makes Save return true without
    /// calling the server when no folder exists.
    /// </summary>
    private CreationActionType _creationActionType;
    private bool _existingFoldersLoaded;
    private PersonalFolderBindExistingModel _existingModel = new();
    private EditForm _existingFormRef;

    private PersonalFolderUi _personalFolder;
    /// <summary>
    /// Starting values for a new folder: a limit of 10 and drive letter U, both editable in the
    /// creation form before Save sends this model.
    /// </summary>
    private PersonalFolderCreationModel _creationModel = new()
    {
        LimitSize = 10,
        DriveLetter = "U"
    };

    private EditForm _creationFormRef;
    /// <summary>
    /// Upper bound for the folder size; Reload resets it to this default and narrows it only when
    /// the organization has an allocation limit.
    /// </summary>
    private decimal _maxSize = 99999999;
    private EditForm _updatingFormRef;
    
    /// <summary>
    /// One entry with an empty key and a localized label, followed by character codes 69 through 90
    /// (22 values), which gives the letters E to Z, each shown with a trailing colon.
    /// </summary>
    private DropdownSelectorItem<string>[] _driveLettersSelector =
    [
        new()
        {
            Key = "",
            Label = LocalizationHelper.Localize(typeof(Index), "DontCreateDriveMap")
        },
        ..Enumerable.Range(69, 22).Select(i => new DropdownSelectorItem<string>
        {
            Key = $"{Convert.ToChar(i)}",
            Label = $"{Convert.ToChar(i)}:"
        })
    ];
    private MessageBox _messageBoxRef;
    private AuthUser _authUser;
    
    [Inject]
    private AuthStateProvider Auth { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private IOrganizationSharedController OrganizationSharedProxy { get; set; }
    [Inject]
    private IEnterpriseStorageFoldersController EnterpriseStorageFoldersProxy { get; set; }
    [Inject]
    private IPersonalFolderController PersonalFolderProxy { get; set; }
    
    private const string TabParameter = "Tab";
    
    [Parameter,
     SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    [Parameter,
     SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    [Parameter,
     SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Parameter, 
     SupplyParameterFromQuery(Name = TabParameter)]
    public int Tab { get; set; }

    /// <summary>
    /// When true, Reload skips loading the folder, so _personalFolder stays null and Save takes the
    /// create or bind path after removing the stale record.
    /// </summary>
    private bool _folderMissingOnFileSystem;
    private CloudFoldersTab _selectedTab;
    private NavTabItem[] _navTabItems;

    /// <summary>
    /// The current user is fetched before the first Reload; Reload itself takes its ids from the
    /// query-bound parameters.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _authUser = await Auth.GetCurrentUser();
        
        await Reload();
        
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Any integer is accepted by the cast; a value other than 0 or 1 leaves both tabs inactive
        // instead of failing.
        _selectedTab = (CloudFoldersTab)Tab;

        _navTabItems =
        [
            new NavTabItem
            {
                Text = this.Localize("PersonalFolder"),
                Url = GetTabUrl(CloudFoldersTab.PersonalFolder),
                IsActive = _selectedTab == CloudFoldersTab.PersonalFolder
            },
            new NavTabItem
            {
                Text = this.Localize("SharedFolders"),
                Url = GetTabUrl(CloudFoldersTab.SharedFolders),
                IsActive = _selectedTab == CloudFoldersTab.SharedFolders
            }
        ];
        
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Both tabs point to the same page and differ only in the Tab query value, so switching tabs
    /// re-runs OnParametersSetAsync with the new value.
    /// </summary>
    private string GetTabUrl(CloudFoldersTab tab) => 
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserPersonalFolder, null, PackageId, OrgItemId,
            new QueryParams
            {
                {QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString()},
                {QueryParam.Tab, ((int)tab).ToString()}
            });

    private async Task Reload()
    {
        try
        {
            // The message box is cleared and the folder reset before the first await, so the
            // loading render does not show stale data or errors.
            _messageBoxRef?.Hide();
            _isLoading = true;
            _personalFolder = null;
            _maxSize = 99999999;
            StateHasChanged();

            var usersExists = await EnterpriseStorageFoldersProxy.CheckUsersDomainExists(OrgItemId);

            // Without a users domain the page cannot work, so it redirects to the enterprise
            // storage folders list; the finally block still clears the loading flag.
            if (!usersExists)
            {
                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, null, PackageId,
                        OrgItemId, null));
                return;
            }
            
            _folderMissingOnFileSystem = await PersonalFolderProxy.IsPersonalFolderMissingInFileSystem(AccountId);

            if(!_folderMissingOnFileSystem)
            {
                var organizationStatistics =
                    await OrganizationSharedProxy.GetOrganizationStatisticsByOrganization(OrgItemId);
                
                var folder = await PersonalFolderProxy.GetPersonalFolder(OrgItemId, AccountId);
                _personalFolder = folder;
                
                // -1 means no allocation limit, so _maxSize keeps its default. Otherwise the free
                // pool is divided by 1024, rounded to 2 places, and the folder's own current limit
                // is added back. For example, allocated 20480 and used 10240 give 10.00, and with
                // LimitSize 5 the result is 15.
                if (organizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces != -1)
                    _maxSize = Math.Round(
                               ((decimal)organizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces -
                               (decimal)organizationStatistics.UsedEnterpriseStoragePersonalFoldersSpaces) / 1024, 2) +
                               (_personalFolder?.LimitSize ?? 0);

                // Matches only a loaded folder with a non-null, non-empty error string; a null
                // folder shows nothing.
                if (_personalFolder is {
                        FolderStatisticsError: not (null or "")
                    })
                {
                    _messageBoxRef?.ShowMessage([new MessageBoxMessage()
                    {
                        ExtendedMessage = _personalFolder.FolderStatisticsError,
                        Message = this.Localize("FolderStatisticsError"),
                        Type = MessageBoxType.Error
                    }]);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure in the sequence is shown as a toast, and whatever was set before the
            // failure stays in place.
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The existing-folder list loads lazily, only after the user first picks UseExisting and
        // the form has rendered. The flag is set before the await so later renders never fetch it
        // again unless the request fails. The bind model is reset each time the list loads.
        if (!_existingFoldersLoaded && _creationActionType == CreationActionType.UseExisting)
        {
            _existingFoldersLoaded = true;
            
            _existingModel = new PersonalFolderBindExistingModel();
            try
            {
                var existingFolders = await PersonalFolderProxy.GetExistingFolders(OrgItemId);
                _existingFoldersSelector = existingFolders.Select(item => new DropdownSelectorItem<string>()
                {
                    Label = item,
                    Key = item
                }).ToArray();
                StateHasChanged();
            }
            catch (Exception e)
            {
                _existingFoldersLoaded = false;
                await ErrorHelper.ToastError(JS, e);
            }
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Returns true only when the server call succeeded, so callers reload or leave the page only
    /// on success; a failed validation or an exception both return false.
    /// </summary>
    private async Task<bool> Save()
    {
        _isSaving = true;

        await using var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            // This delete runs before any form validation, so it has already happened even when
            // validation later returns false; it passes false so only the record is removed, as in
            // the non-deleting path of the confirm dialog.
            if (_folderMissingOnFileSystem)
            {
                await DeletePersonalFolder(false);
            }
            
            if (_personalFolder is null)
            {
                //Doing nothing
                if (_creationActionType == CreationActionType.NoChange) return true;
                
                // Validate current form
                if (_creationActionType == CreationActionType.UseExisting)
                {
                    // The form references exist only for the form that was rendered, which is why
                    // each branch validates only the form matching its own path.
                    if(!_existingFormRef.EditContext.Validate()) return false;
                    
                    await PersonalFolderProxy.SetFolderAsPersonal(OrgItemId, AccountId, _existingModel);
                }
                else
                {
                    if(!_creationFormRef.EditContext.Validate()) return false;
                    
                    await PersonalFolderProxy.AddPersonalFolder(OrgItemId, PackageId, AccountId, _creationModel);
                }
            }
            else
            {
                // Validate current form
                if(!_updatingFormRef.EditContext.Validate()) return false;

                // The loaded folder object is sent as edited through the updating form's bindings.
                await PersonalFolderProxy.UpdatePersonalFolder(OrgItemId, PackageId, _personalFolder);
            }

            await JsHelper.ToastSuccess(JS);

            return true;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
            return false;
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Reload follows only a successful save so that a failed save keeps the user's unsaved input
    /// on screen.
    /// </summary>
    private async Task OnSaveClick()
    {
        if (await Save())
        {
            await Reload();
        }
    }
    private async Task OnSaveExitClick()
    {
        if (await Save())
        {
            // After a successful save the user is sent to the users list of the same package and
            // organization item.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, null, PackageId,
                OrgItemId, null));
        }
    }

    /// <summary>
    /// Nothing is sent unless the browser confirmation is accepted.
    /// </summary>
    private async Task OnMakeSharedClick()
    {
        if(!await JsHelper.Confirm(JS, this.Localize("MakeSharedConfirm"))) return;
        
        _isSaving = true;

        // The spinner lives until the method returns, so it stays visible through the final Reload
        // as well.
        await using var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            await PersonalFolderProxy.MakeShared(OrgItemId, PackageId, AccountId);

            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
        
        // Reload runs whether or not MakeShared succeeded, so the page always shows the server's
        // current state.
        await Reload();
    }

    private async Task OnDeleteClick()
    {
        // The delete-files flag is reset on each opening, so the dialog starts unchecked whatever
        // was chosen before.
        _deleteFolder = false;
        await _confirmDeleteModalRef.OpenDialog();
    }

    private async Task OnDeleteConfirmClick()
    {
        _isSaving = true;

        await using var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            // The user's choice from the dialog decides whether DeleteFolder is asked to delete as
            // well, through the same helper Save uses with false.
            await DeletePersonalFolder(_deleteFolder);

            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
        
        await Reload();
    }

    /// <summary>
    /// Thin wrapper so Save and the confirm dialog share one delete call; delete is passed straight
    /// to DeleteFolder.
    /// </summary>
    private async Task DeletePersonalFolder(bool delete)
    {
        await PersonalFolderProxy.DeleteFolder(OrgItemId, AccountId, delete);
    }

    /// <summary>
    /// Follows the same spinner, toast and reload pattern as the other actions; the spinner is
    /// disposed only after Reload returns.
    /// </summary>
    private async Task OnFixPermissionsClick()
    {
        await using var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            await PersonalFolderProxy.FixFolderPermissions(OrgItemId, AccountId);

            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
        
        await Reload();
    }
    
    /// <summary>
    /// The numeric values 0 and 1 are what the Tab query parameter carries, through the casts in
    /// OnParametersSetAsync and GetTabUrl.
    /// </summary>
    private enum CloudFoldersTab
    {
        PersonalFolder,
        SharedFolders
    }
}
