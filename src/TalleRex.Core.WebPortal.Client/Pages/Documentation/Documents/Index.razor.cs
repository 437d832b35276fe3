/*
 * Code-behind for the documents page of a user's linked team channel, which lists, filters,
 * uploads, downloads, deletes and organises files and folders. OnInitializedAsync loads the user,
 * permissions, tag-filter visibility, table actions and channel settings, and InitSource turns
 * those settings into the folder breadcrumb stack whose last entry is the current folder. Folder
 * listings are cached in _documents and filtered in memory by GetFilteredData; _isFiltering tells
 * LoadData to reuse that cache instead of fetching again. When no channel exists yet, a 10-second
 * timer polls until the scheduled team-and-channel creation finishes and then reloads the
 * settings. Most actions share the _isLoading flag and show a spinner while they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.IO;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents
{
    [Authorize]
    [Route("/documentation/documents/index")]
    [Layout(typeof(MainLayout))]
    public partial class Index
    {
        [Inject] private IUsersController Users { get; set; }
        [Inject] private IStringLocalizer<Index> Loc { get; set; }
        [Inject] private IMenuController MenuController { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IDocumentsController Documents { get; set; }
        [Inject] private IDocumentationPoliciesController Policies { get; set; }
        [Inject] private CommonJS CommonJs { get; set; }
        [Inject] private AuthStateProvider Auth { get; set; }

        /// <summary>
        /// Bound from the "userId" query string; every documents, policy and settings call on this
        /// page is made for this user, not necessarily for the signed-in user.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }
        private bool TeamsChannelExists { get; set; }
        /// <summary>
        /// The default modified-date window runs from 30 days ago to one day ahead, so files
        /// changed today pass the filter; DateTime comparisons ignore Kind, so marking the values
        /// Unspecified does not shift them.
        /// </summary>
        private DateTime FilterModifiedStartDate { get; set; }
            = DateTime.SpecifyKind(DateTime.Now.AddDays(-30), DateTimeKind.Unspecified);
        private DateTime FilterModifiedEndDate { get; set; }
            = DateTime.SpecifyKind(DateTime.Now.AddDays(1), DateTimeKind.Unspecified);
        private List<DocTag> TagsFilter { get; set; } = new();
        private string FilterName { get; set; } = string.Empty;
        /// <summary>
        /// True only when more than one row is selected; before the table reference is set the
        /// count is taken as 0.
        /// </summary>
        private bool IsSelectedMany => (_table?.Selected.Count ?? 0) > 1;
        private IReadOnlyList<TeamChannelDocumentUi> Selected => _table?.Selected ?? Array.Empty<TeamChannelDocumentUi>();
        /// <summary>
        /// Reads the last breadcrumb entry, so it throws when the stack is empty; callers reach it
        /// only once InitSource has added the channel root.
        /// </summary>
        private string CurrentFolderId => _sourcesStack[^1].FolderId;

        private string _attachingTeamId = string.Empty;
        /// <summary>
        /// Cached listing of the current folder, replaced whenever a folder is fetched and filtered
        /// in memory by GetFilteredData.
        /// </summary>
        private TeamChannelDocumentUi[] _documents = Array.Empty<TeamChannelDocumentUi>();
        private readonly DebounceDispatcher _searchDebounceDispatcher = new();
        private bool _isInitialization;
        private bool _isCreateTeamAndChannelTaskScheduled;
        private bool _isLoading;
        private bool _isReLoading;
        private bool _isOpeningParentFolder;
        /// <summary>
        /// While set, LoadData skips the server fetch and only re-filters the cached _documents.
        /// </summary>
        private bool _isFiltering;
        private bool _hasCurrentUserLinkedServerAdminPartnerOrgAccount;
        private bool _isCurrentUserAdmin;
        private bool _userHasNoPackages;
        private bool _hasEditAccess;
        private bool _hasDeleteAccess;
        private bool _mobileFiltersOpen;
        private TeamChannelSettingsUi _settingsUi = new();
        private UserUi _user;
        private SimpleTable<TeamChannelDocumentUi> _table;
        private FilesUpload _filesUpload;
        private ModalDialog _confirmDeleteModal;
        private ModalDialog _confirmDetachTeamModal;
        private ModalDialog _attachTeamModal;
        private CreateNewFolderModalDialog _createNewFolderModalDialog;
        private FileExistsModalDialog _fileExistsModalDialog;
        private System.Timers.Timer _timerObj;
        private DropdownItem<TableActionType>[] _actionTypes;
        private bool _isServeradminPartnerOrganizationSpecified;
        private bool _showTagsFilter;
        /// <summary>
        /// Breadcrumb path from the channel root to the current folder, as display name and drive
        /// item id pairs; index 0 is the channel itself.
        /// </summary>
        private readonly List<(string Folder, string FolderId)> _sourcesStack = new();

        /// <summary>
        /// Only the Customer role uses multiple tag filters; a null user counts as not using them.
        /// </summary>
        private bool UsesMultipleTagFilters =>
            _user?.Role == UserRoleUi.Customer;

        /// <summary>
        /// The steps run in dependency order: permissions must be known before
        /// InitTableActionTypes, and InitSource must set TeamsChannelExists before the
        /// creation-task check. Any failure is shown as a toast instead of being thrown, and the
        /// loading flags are cleared in every case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            _isInitialization = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                _user = await Users.GetUserInfo(UserId);
                var packageId = await MenuController.GetPackageIdByUserId(UserId);
                _userHasNoPackages = packageId is null;
                _isServeradminPartnerOrganizationSpecified = await Documents.IsServeradminPartnerOrganizationSpecified();
                var currentUser = await Auth.GetCurrentUser();
                if (_isServeradminPartnerOrganizationSpecified)
                {
                    // The linked-account lookup runs only when a partner organization is
                    // configured and the current user is a peer or has user id 1; otherwise the
                    // flag keeps its default of false.
                    if (currentUser.IsPeer || currentUser.UserId == 1)
                    {
                        _hasCurrentUserLinkedServerAdminPartnerOrgAccount =
                            await Documents.HasCurrentUserLinkedServerAdminPartnerOrgAccount();
                    }
                }

                _isCurrentUserAdmin = currentUser.Role == UserRoleUi.Administrator;
                // Tags are shown to non-customers and to customers who may tag org users,
                // locations or devices; a customer with none of these still sees them when the
                // assets policy is enabled.
                _showTagsFilter = !UsesMultipleTagFilters
                    || DocTagPermissions.CanTagOrgUsers(currentUser)
                    || DocTagPermissions.CanTagLocations(currentUser)
                    || DocTagPermissions.CanTagDevices(currentUser);

                if (!_showTagsFilter)
                {
                    var assetsPolicySettings = await Policies.GetAssetsPolicySettings(UserId);
                    _showTagsFilter = assetsPolicySettings.AssetsEnabled;
                }
                
                var permission = AuthHelper.GetPermission(currentUser,
                    Control.DocumentationDocuments_Index);
                // HasFlag with a combined value needs every listed bit, so delete requires R, U, C
                // and D together. For example, a permission of R|U grants edit but not delete, and
                // R alone grants neither.
                _hasDeleteAccess = permission.HasFlag(RoleAccessTypeUi.R | RoleAccessTypeUi.U | RoleAccessTypeUi.C | RoleAccessTypeUi.D);
                _hasEditAccess = _hasDeleteAccess || permission.HasFlag(RoleAccessTypeUi.R | RoleAccessTypeUi.U);

                await InitTableActionTypes();

                var settingsUi = await Documents.GetDocumentsUserSettings(UserId);
                InitSource(settingsUi);

                // The creation-task check only matters while no channel is attached, and it is
                // skipped entirely for a user with no package.
                if (!TeamsChannelExists)
                {
                    _isCreateTeamAndChannelTaskScheduled = !_userHasNoPackages &&
                                                           await Documents
                                                               .IsCreateTeamAndChannelTaskScheduled(UserId);
                    if (_isCreateTeamAndChannelTaskScheduled)
                        StartCreationEndChecker();
                }

                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, "Message");
            }
            finally
            {
                _isLoading = false;
                _isInitialization = false;
            }
        }

        private void TableSelectedChanged()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Builds the bulk-action dropdown. Users without edit access get none; Move and Copy are
        /// added for non-customers, or for customers only when the assets policy is enabled; Delete
        /// is added only with delete access. Each entry is labelled through LocalizationHelper.
        /// </summary>
        private async Task InitTableActionTypes()
        {
            if (!_hasEditAccess)
            {
                _actionTypes = Array.Empty<DropdownItem<TableActionType>>();
                return;
            }

            var actionTypes = new List<TableActionType> {TableActionType.Rename};

            if (_user?.Role != UserRoleUi.Customer)
            {
                actionTypes.Add(TableActionType.Move);
                actionTypes.Add(TableActionType.Copy);
            }
            else
            {
                var policyDto = await Policies.GetAssetsPolicySettings(UserId);
                if (policyDto.AssetsEnabled)
                {
                    actionTypes.Add(TableActionType.Move);
                    actionTypes.Add(TableActionType.Copy);
                }
            }

            actionTypes.Add(TableActionType.Assets);
            actionTypes.Add(TableActionType.AssignLocations);
            actionTypes.Add(TableActionType.AssignLocationGroups);
            actionTypes.Add(TableActionType.AssignClients);
            actionTypes.Add(TableActionType.AssignClientGroups);
            actionTypes.Add(TableActionType.AssignClientUsers);
            actionTypes.Add(TableActionType.AssignClientUserGroups);
            actionTypes.Add(TableActionType.Tag);

            actionTypes.Add(TableActionType.NewFolder);
            if (_hasDeleteAccess)
            {
                actionTypes.Add(TableActionType.Delete);
            }

            _actionTypes = actionTypes
                .Select(item => new DropdownItem<TableActionType>(item, LocalizationHelper.Localize(item)))
                .ToArray();
        }

        /// <summary>
        /// Replaces the stored settings and resets the breadcrumb to the channel root. A blank
        /// TeamId means no channel, leaving the stack empty. With a team id set, a blank channel
        /// name or folder id throws with a localized message, and the stack is left empty.
        /// </summary>
        private void InitSource(TeamChannelSettingsUi settingsUi)
        {
            _settingsUi = settingsUi;
            _sourcesStack.Clear();
            TeamsChannelExists = !string.IsNullOrWhiteSpace(_settingsUi.TeamId);
            if (TeamsChannelExists)
            {
                if (string.IsNullOrWhiteSpace(settingsUi.ChannelDisplayName) ||
                    string.IsNullOrWhiteSpace(settingsUi.FolderId))
                    throw new ArgumentNullException($"{Loc["UserSettingsAreCorrupted"]}");
                _sourcesStack.Add((settingsUi.ChannelDisplayName, settingsUi.FolderId));
            }
        }

        /// <summary>
        /// The timer and its Elapsed handler are created only once, so repeated calls never attach
        /// a second handler; each call just restarts polling at a 10-second interval.
        /// </summary>
        private void StartCreationEndChecker()
        {
            if (_timerObj == null)
            {
                _timerObj = new System.Timers.Timer(10000);
                // Elapsed fires on a thread-pool thread, which is why OnTimerCallback routes its
                // UI updates through InvokeAsync.
                _timerObj.Elapsed += async (_, _) => { await OnTimerCallback(); };
            }

            _timerObj.Start();
        }

        /// <summary>
        /// Stops the timer first so checks cannot overlap, then asks whether creation is still
        /// scheduled. Once it is not, the channel settings are reloaded and polling ends. While it
        /// is still scheduled, or after an error, the timer is restarted in the finally block.
        /// </summary>
        private async Task OnTimerCallback()
        {
            _timerObj?.Stop();
            _isLoading = true;
            var restartTimer = false;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await InvokeAsync(StateHasChanged);
                _isCreateTeamAndChannelTaskScheduled = await Documents
                    .IsCreateTeamAndChannelTaskScheduled(UserId);
                restartTimer = _isCreateTeamAndChannelTaskScheduled;

                if (!_isCreateTeamAndChannelTaskScheduled)
                {
                    var settingsUi = await Documents.GetDocumentsUserSettings(UserId);
                    InitSource(settingsUi);
                }
            }
            catch (Exception ex)
            {
                restartTimer = true;
                await InvokeAsync(() => ErrorHelper.ToastError(Js, ex, "Message"));
            }
            finally
            {
                _isLoading = false;
                await InvokeAsync(StateHasChanged);
                if (restartTimer) _timerObj?.Start();
            }
        }

        /// <summary>
        /// Stops polling by disposing the timer, and disposes the table; both references are
        /// nulled, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            _timerObj?.Dispose();
            _timerObj = null;
            if (_table != null)
            {
                _table.Dispose();
                _table = null;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Fetches the current folder only when a channel exists and no in-memory filter pass is
        /// running, then always returns the filtered view. With no channel it returns an empty
        /// array and does not touch _documents.
        /// </summary>
        private async Task<TeamChannelDocumentUi[]> LoadData()
        {
            if (TeamsChannelExists)
            {
                if (!_isFiltering)
                {
                    _isLoading = true;
                    try
                    {
                        await using var spinner = await JsHelper.ShowSpinner(Js);
                        _documents = await Documents.GetTeamsChannelDocuments(UserId, CurrentFolderId);
                    }
                    finally
                    {
                        _isLoading = false;
                    }
                }

                return GetFilteredData();
            }

            return Array.Empty<TeamChannelDocumentUi>();
        }
        
        /// <summary>
        /// An item is kept only if it passes all three filters. Its modified date must lie inside
        /// the inclusive start–end window. Its name must contain FilterName, ignoring case, when a
        /// name is set. Every selected tag must be matched by an item tag with the same Id and
        /// Type. For example, filter tags {Location 5, Device 2} keep an item tagged {Location 5,
        /// Device 2, Client 9} and drop one tagged only {Location 5}.
        /// </summary>
        private TeamChannelDocumentUi[] GetFilteredData()
        {
            var result = new List<TeamChannelDocumentUi>(_documents.Length);
            foreach (var item in _documents)
            {
                if ((item.LastModifiedDateTime < FilterModifiedStartDate)
                    || (item.LastModifiedDateTime > FilterModifiedEndDate))
                    continue;

                if (!string.IsNullOrEmpty(FilterName)
                    && !item.Name.Contains(FilterName, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                if (TagsFilter.Count > 0
                    && !TagsFilter.All(f => item.Tags.Any(tag => tag.Id == f.Id && tag.Type == f.Type)))
                    continue;

                result.Add(item);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Schedules team-and-channel creation on the server and starts the polling timer that
        /// later attaches the result. Errors propagate to the caller.
        /// </summary>
        private async Task CreateTeamsChannel()
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await InvokeAsync(StateHasChanged);
                await Documents.CreateTeamAndChannelTask(UserId);
                _isCreateTeamAndChannelTaskScheduled = true;
                StartCreationEndChecker();
                await JsHelper.ToastSuccess(Js, $"{Loc["CreateTeamAndChannelTaskScheduled"]}");
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Uploads the selected files one at a time. Each file's failure is caught and shown
        /// separately, so the remaining files still upload. After the loop, the upload list is
        /// cleared and the table reloaded once.
        /// </summary>
        private async Task FilesUpload(IReadOnlyList<FileUpload> files)
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                foreach (var file in files)
                {
                    try
                    {
                        file.State = FileUploadState.Uploading;
                        await _filesUpload.CallStateHasChanged();

                        await using var stream = new MemoryStream();
                        // The browser stream is capped at the upload component's MaxFileSize;
                        // larger files fail here and are marked as errors.
                        await using var readStream = file.FileData.OpenReadStream(_filesUpload.MaxFileSize);
                        await readStream.CopyToAsync(stream);
                        stream.Position = 0;

                        byte[] bytes;
                        using (var reader = new BinaryReader(stream))
                        {
                            // The whole file is buffered in memory and the length is cast to int,
                            // so the byte array assumes the file fits in an int-sized length.
                            bytes = reader.ReadBytes((int) stream.Length);
                        }

                        try
                        {
                            // A name already in the cached listing (trimmed, compared ignoring
                            // case in the current culture) goes straight to the exists dialog.
                            // Other files upload with Fail, so the server rejects a name clash
                            // instead of overwriting.
                            if (
                                _documents.Any(i =>
                                    string.Equals(i.Name, file.FileData.Name.Trim(), StringComparison.CurrentCultureIgnoreCase)))
                                await FileExistsUpload(file, bytes);
                            else
                                await UploadTeamsChannelDocument(file, bytes, DriveItemConflictBehaviorUi.Fail);
                        }
                        catch (ApiException e)
                        {
                            // A server error whose message contains the file name is treated as a
                            // name clash, such as a file not yet in the cache, and falls back to
                            // the exists dialog; any other API error is rethrown and marks the
                            // file as an error.
                            if (e.Message.Contains(file.FileData.Name, StringComparison.CurrentCultureIgnoreCase))
                                await FileExistsUpload(file, bytes);
                            else
                                throw;
                        }
                    }
                    catch (Exception e)
                    {
                        file.State = FileUploadState.Error;
                        await _filesUpload.CallStateHasChanged();
                        await ErrorHelper.ToastError(CommonJs, e, null);
                    }
                }

                // The short pause before clearing lets the final per-file states stay visible
                // before the list is emptied.
                await Task.Delay(300);
                _filesUpload.ClearFiles();
                await Reload();
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Asks the user how to resolve a name clash. Skip marks the file skipped with an info
        /// toast. Any other choice is cast by value to the conflict behavior, so the two enums must
        /// keep matching numeric values apart from Skip.
        /// </summary>
        private async Task FileExistsUpload(FileUpload file, byte[] bytes)
        {
            var result = await _fileExistsModalDialog.OpenDialog(file.FileData.Name);
            await _fileExistsModalDialog.CloseDialog();
            await Task.Delay(300);

            if (result == FileExistsBehaviorResult.Skip)
            {
                file.State = FileUploadState.Skipped;
                await JsHelper.ToastInfo(CommonJs, string.Format(Loc["FileSkipped"], file.FileData.Name));
                await _filesUpload.CallStateHasChanged();
            }
            else
            {
                await UploadTeamsChannelDocument(file, bytes, (DriveItemConflictBehaviorUi) result);
            }
        }

        /// <summary>
        /// Uploads into the current folder and shows a toast that depends on the conflict behavior.
        /// The toast uses the name returned by the server, which for Rename is the new name. A
        /// behavior other than Replace, Rename or Fail throws after the upload has already
        /// happened.
        /// </summary>
        private async Task UploadTeamsChannelDocument(FileUpload file, byte[] bytes,
            DriveItemConflictBehaviorUi conflictBehavior)
        {
            var item = await Documents
                .UploadTeamsChannelDocument(UserId, CurrentFolderId, file.FileData.Name, bytes, conflictBehavior);
            file.State = FileUploadState.Uploaded;
            switch (conflictBehavior)
            {
                case DriveItemConflictBehaviorUi.Replace:
                    await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileReplaced"], item.Name));
                    break;
                case DriveItemConflictBehaviorUi.Rename:
                    await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileRenamed"], item.Name));
                    break;
                case DriveItemConflictBehaviorUi.Fail:
                    await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileUploaded"], item.Name));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(conflictBehavior), conflictBehavior, null);
            }

            await _filesUpload.CallStateHasChanged();
        }

        /// <summary>
        /// Sets a separate flag around a user-triggered reload so it can be told apart from other
        /// reloads.
        /// </summary>
        private async Task OnReload()
        {
            _isReLoading = true;
            try
            {
                await Reload();
            }
            finally
            {
                _isReLoading = false;
            }
        }

        private async Task Reload()
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await _table.Reload();
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Rejects non-folder items with a localized error, and ignores clicks while another
        /// operation is loading. Otherwise it descends into the folder and pushes it onto the
        /// breadcrumb.
        /// </summary>
        private async Task OpenFolder(TeamChannelDocumentUi doc)
        {
            if (!doc.IsFolder)
                throw new ArgumentException(Loc["ExpectedFolder"]);
            if (_isLoading)
                return;

            await NavigateToFolder(doc.DriveItemId, () => { _sourcesStack.Add((doc.Name, doc.DriveItemId)); });
        }

        /// <summary>
        /// Jumps back to an ancestor in the breadcrumb. For example, with stack [Channel, A, B],
        /// choosing A gives removeFromIndex 2, so one entry is removed, leaving [Channel, A].
        /// Choosing B, the current folder, or an id not in the stack does nothing.
        /// </summary>
        private async Task OpenFolderFromStack(string selectedFolderId)
        {
            var selectedIndex = -1;
            for (var i = 0; i < _sourcesStack.Count; i++)
            {
                if (!string.Equals(_sourcesStack[i].FolderId, selectedFolderId, StringComparison.InvariantCulture))
                    continue;
                if (i == _sourcesStack.Count - 1)
                    return;

                selectedIndex = i;
                break;
            }

            if (selectedIndex < 0)
                return;

            var removeFromIndex = selectedIndex + 1;
            await NavigateToFolder(selectedFolderId,
                () => { _sourcesStack.RemoveRange(removeFromIndex, _sourcesStack.Count - removeFromIndex); });
        }

        /// <summary>
        /// Uses the second-to-last breadcrumb entry, so the stack must hold at least two entries;
        /// at the channel root this index throws.
        /// </summary>
        private async Task OpenParentFolder()
        {
            _isOpeningParentFolder = true;
            try
            {
                var folderId = _sourcesStack[^2].FolderId;
                await NavigateToFolder(folderId, () => { _sourcesStack.RemoveAt(_sourcesStack.Count - 1); });
            }
            finally
            {
                _isOpeningParentFolder = false;
            }
        }

        /// <summary>
        /// Fetches the target folder before changing any state. The caller's breadcrumb update runs
        /// only after a successful fetch, so on failure the stack and the cached listing still
        /// describe the old folder. Errors are toasted, not thrown. It returns at once if another
        /// operation is loading.
        /// </summary>
        private async Task NavigateToFolder(string folderId, Action updateSource)
        {
            if (_isLoading)
                return;

            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                var loadedDocs = await Documents.GetTeamsChannelDocuments(UserId, folderId);

                _documents = loadedDocs;
                updateSource();

                // _isFiltering is raised around the reload so that LoadData, if it runs during it,
                // filters the documents just fetched instead of fetching the folder a second time.
                _isFiltering = true;
                try
                {
                    await _table.Reload();
                }
                finally
                {
                    _isFiltering = false;
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, "Message");
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Downloads the item's bytes and hands them to the browser save helper under the item's
        /// name; it is ignored while another operation is loading.
        /// </summary>
        private async Task DownloadFile(TeamChannelDocumentUi doc)
        {
            if (_isLoading) return;

            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                var bytes = await Documents.DownloadTeamsChannelDocument(UserId, doc.DriveItemId);
                await CommonJs.SaveAs(doc.Name, bytes);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Deletes the selected items one by one. An exception stops the loop, leaves the items
        /// already deleted removed, skips the reload and propagates to the caller.
        /// </summary>
        private async Task Delete()
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                foreach (var item in Selected)
                {
                    await Documents.DeleteTeamsChannelDocument(UserId, item.DriveItemId);
                }
            }
            finally
            {
                _isLoading = false;
            }

            await Reload();
        }
        
        /// <summary>
        /// Attaches the given team and rebuilds the breadcrumb from the settings the server
        /// returns; InitSource throws if those settings lack a channel name or folder id.
        /// </summary>
        private async Task AttachTeam(string teamId)
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                var docsUserSettingsUi = await Documents.AttachTeam(UserId, teamId);
                InitSource(docsUserSettingsUi);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Clears the channel flag and the cached listing after the server detaches the team; the
        /// breadcrumb stack is not cleared here.
        /// </summary>
        private async Task DetachTeam()
        {
            _isLoading = true;
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await Documents.DetachTeam(UserId);
                TeamsChannelExists = false;
                _documents = Array.Empty<TeamChannelDocumentUi>();
                await JsHelper.ToastSuccess(Js, Loc["TeamIsDetached"]);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Re-runs the table load with _isFiltering set, so only the cached documents are filtered
        /// and the server is not called.
        /// </summary>
        private async Task ApplyFilterAsync()
        {
            _isFiltering = true;
            try
            {
                await _table.Reload(false);
            }
            finally
            {
                _isFiltering = false;
            }
        }
        
        private void ApplyFilter()
        {
            // Every filter change goes through the dispatcher with a 1000 ms interval, so fast
            // typing or date changes do not filter on every keystroke.
            _searchDebounceDispatcher.Throttle(1000, () => { ApplyFilterAsync(); });
        }
        
        /// <summary>
        /// Null becomes empty, and characters not valid in file names are removed before comparing.
        /// A change that differs only in letter case does not refilter, since the name match
        /// ignores case anyway.
        /// </summary>
        private void OnFilterNameChanged(string filterName)
        {
            var sanitizedFilterName = DocumentHelper.RemoveInvalidFileNameChars(filterName ?? string.Empty);
            if (string.Equals(FilterName, sanitizedFilterName, StringComparison.InvariantCultureIgnoreCase))
                return;

            FilterName = sanitizedFilterName;
            ApplyFilter();
        }

        /// <summary>
        /// A null date or an unchanged value is ignored. If the new start is after the end date,
        /// the end is moved up to match, so the window never becomes empty.
        /// </summary>
        private void OnFilterModifiedStartDateChanged(DateTime? obj)
        {
            if (obj == null || FilterModifiedStartDate == obj.Value)
                return;

            FilterModifiedStartDate = obj.Value;
            if (FilterModifiedStartDate > FilterModifiedEndDate)
                FilterModifiedEndDate = FilterModifiedStartDate;

            ApplyFilter();
        }

        /// <summary>
        /// Mirrors the start-date handler: an end earlier than the start pulls the start back to
        /// the same value.
        /// </summary>
        private void OnFilterModifiedEndDateChanged(DateTime? obj)
        {
            if (obj == null || FilterModifiedEndDate == obj.Value)
                return;

            FilterModifiedEndDate = obj.Value;
            if (FilterModifiedEndDate < FilterModifiedStartDate)
                FilterModifiedStartDate = FilterModifiedEndDate;

            ApplyFilter();
        }

        private void OnTagsFilterChanged(List<DocTag> tags)
        {
            TagsFilter = tags;
            ApplyFilter();
        }

        /// <summary>
        /// Creates a folder inside the current folder, then closes the dialog and reloads the
        /// table. If the server's error message contains the requested name, it reloads to pick up
        /// the existing item, passes the refreshed listing to the dialog and re-validates so the
        /// name shows as taken. Other API errors are rethrown.
        /// </summary>
        private async Task CreateNewFolder(string newFolderName)
        {
            _isLoading = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                var folder = await Documents.CreateFolder(UserId, CurrentFolderId, newFolderName);
                await _createNewFolderModalDialog.CloseDialog();
                await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FolderIsCreated"], folder.Name));
                await _table.Reload();
            }
            catch (ApiException e)
            {
                if (e.Message.Contains(newFolderName, StringComparison.CurrentCultureIgnoreCase))
                {
                    await JsHelper.ToastWarning(CommonJs, string.Format(Loc["AlreadyExists"], newFolderName));
                    await _table.Reload();
                    _createNewFolderModalDialog.NameModel.ExistedDocuments = _documents;
                    _createNewFolderModalDialog.Validate();
                    StateHasChanged();
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                _isLoading = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Only Delete and NewFolder are dispatched here; any other action value throws. The
        /// new-folder dialog gets the cached listing so it can reject names already in the folder.
        /// </summary>
        private async Task HandleCustomActionClick(TableActionType actionType)
        {
            switch (actionType)
            {
                case TableActionType.Delete:
                    await _confirmDeleteModal.OpenDialog();
                    break;
                case TableActionType.NewFolder:
                    await _createNewFolderModalDialog.OpenDialog(new DriveItemNameModel {ExistedDocuments = _documents});
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
            }
        }

        /// <summary>
        /// Chooses the role-specific message shown when a hosting space is required; a null user or
        /// another role gets the generic text.
        /// </summary>
        private string HostingSpaceIsRequiredMessage =>
            _user?.Role switch
            {
                UserRoleUi.Administrator => Loc["HostingSpaceIsRequiredForAdministrator"],
                UserRoleUi.Reseller => Loc["HostingSpaceIsRequiredForReseller"],
                UserRoleUi.Customer => Loc["HostingSpaceIsRequiredForCustomer"],
                _ => Loc["HostingSpaceIsRequired"]
            };

        /// <summary>
        /// A single selection uses the folder or file title. For several items, all files gives the
        /// files title, a mix gives the combined title, and otherwise the folders title is used.
        /// With nothing selected, All is true on an empty list, so the files title is returned.
        /// </summary>
        private string GetConfirmDeletionTitle()
        {
            if (Selected.Count == 1)
                return Selected[0].IsFolder
                    ? Loc["ConfirmFolderDeletionTitle"]
                    : Loc["ConfirmFileDeletionTitle"];

            return Selected.All(f => f.IsFile)
                ? Loc["ConfirmFilesDeletionTitle"]
                : Selected.Any(f => f.IsFile) && Selected.Any(f => f.IsFolder)
                    ? Loc["ConfirmFilesAndFoldersDeletionTitle"]
                    : Loc["ConfirmFoldersDeletionTitle"];
        }

        /// <summary>
        /// Follows the same branches as the title. The multi-item messages are formatted with the
        /// number of selected rows, for example "3" when three files are selected.
        /// </summary>
        private string GetConfirmDeletionQuestionMessage()
        {
            if (Selected.Count == 1)
                return Selected[0].IsFolder
                    ? Loc["ConfirmFolderDeletionQuestionMessage"]
                    : Loc["ConfirmFileDeletionQuestionMessage"];

            return Selected.All(f => f.IsFile)
                ? string.Format(Loc["ConfirmFilesDeletionQuestionMessage"], _table.Selected.Count)
                : Selected.Any(f => f.IsFile) && Selected.Any(f => f.IsFolder)
                    ? string.Format(Loc["ConfirmFilesAndFoldersQuestionMessage"], _table.Selected.Count)
                    : string.Format(Loc["ConfirmFoldersDeletionQuestionMessage"], _table.Selected.Count);
        }
    }
}
