/*
 * Shows, filters, uploads, downloads and deletes the channel documents tied to one linked item (a
 * location, device, org user or asset), built as a Blazor component without markup. Initialization
 * reads the user's channel settings, and only when a team is set does it load the user, the
 * current user's rights and the bulk actions. The table pulls rows through LoadData, which fetches
 * from the server on normal reloads but only re-filters the cached _documents while a filter
 * change is reloading. Uploads resolve or create a per-item folder, push each file with a conflict
 * choice, then tag the folder and the uploaded files with the linked item before reloading.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;

/// <summary>
/// LinkedItemType must be one of the four types handled by GetDocuments and GetDocumentsFolder,
/// otherwise loading and uploading throw ArgumentOutOfRangeException.
/// </summary>
public class LinkedDocuments : ComponentBase
{
    /// <summary>
    /// Passed to the settings, user, policy, upload, download, delete and tagging calls, and to the
    /// tag filter and bulk actions.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// Selects which item's documents are fetched, names the item's folder and becomes the Id of
    /// the tag added to uploads.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public int LinkedItemId { get; set; }

    /// <summary>
    /// Stored as the Name of the tag added to uploaded documents.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public string LinkedItemName { get; set; } = string.Empty;

    /// <summary>
    /// Chooses the fetch call and the folder branch, becomes the Type of the tag added to uploads,
    /// and is passed to the tag filter as the excluded type.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public DocTagType LinkedItemType { get; set; }

    [Parameter]
    [EditorRequired]
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Passed to Authorize around the page, and used during initialization to derive edit and
    /// delete rights for the current user.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Control AccessControl { get; set; }

    [Parameter]
    [EditorRequired]
    public string IconClass { get; set; } = null!;

    /// <summary>
    /// When set, the table isn't selectable, the upload area and bulk actions are hidden, and the
    /// edit and delete flags stay false.
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; }

    [Parameter]
    public bool ShowInPanel { get; set; } = true;

    [Inject]
    private IUsersController Users { get; set; } = null!;

    [Inject]
    private IStringLocalizer<LinkedDocuments> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDocumentsController Documents { get; set; } = null!;

    /// <summary>
    /// Used only to add the linked item tag after uploads.
    /// </summary>
    [Inject]
    private IDocController Doc { get; set; } = null!;

    /// <summary>
    /// Queried only for administrators, to decide whether asset tag actions appear.
    /// </summary>
    [Inject]
    private IDocumentationPoliciesController Policies { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    /// <summary>
    /// Used for toasts and for saving downloaded files, while Js is what the spinner helper
    /// receives.
    /// </summary>
    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    /// <summary>
    /// Tags chosen in the tag filter; a document must carry every one of them to stay listed.
    /// </summary>
    private List<DocTag> TagsFilter { get; set; } = new();

    /// <summary>
    /// Normalized name filter, matched case-insensitively as a substring.
    /// </summary>
    private string FilterName { get; set; } = string.Empty;

    /// <summary>
    /// Loaded only when a channel exists; while it is null the bulk actions are not rendered.
    /// </summary>
    private UserUi? _user;

    /// <summary>
    /// True only while OnInitializedAsync runs; makes RenderPage show the spinner instead of the
    /// table.
    /// </summary>
    private bool _isInitialization;
    /// <summary>
    /// Set while a fetch, upload, download or delete runs; it disables buttons and makes the name
    /// input read-only, and DownloadFile uses it to refuse a second click.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Drives only the refresh button's own loading state, set by OnReload.
    /// </summary>
    private bool _isReLoading;
    /// <summary>
    /// While true, LoadData skips the server fetch and just re-filters _documents; ApplyFilterAsync
    /// sets it around the table reload.
    /// </summary>
    private bool _isFiltering;
    /// <summary>
    /// Decides whether names and the toolbar show open-online links; it is queried only for peers
    /// or for the user whose id is 1, and stays false for everyone else.
    /// </summary>
    private bool _hasCurrentUserLinkedServerAdminPartnerOrgAccount;
    /// <summary>
    /// Derived from AccessControl only when not ReadOnly; edit access decides whether any bulk
    /// actions exist at all.
    /// </summary>
    private bool _hasEditAccess;
    /// <summary>
    /// Requires all four of Read, Write, Create and Delete; adds CustomDelete to the bulk actions.
    /// </summary>
    private bool _hasDeleteAccess;
    /// <summary>
    /// Last fetched, unfiltered rows; filtering and the duplicate-name check during upload both
    /// read this cache.
    /// </summary>
    private TeamChannelDocumentUi[] _documents = Array.Empty<TeamChannelDocumentUi>();
    
    /// <summary>
    /// One dispatcher shared by name and tag changes, so both kinds of filter edit go through the
    /// same Throttle.
    /// </summary>
    private readonly DebounceDispatcher _searchDebounceDispatcher = new();

    /// <summary>
    /// Replaced by InitSource; its FolderId is the root under which item folders are created, and
    /// its channel URL and team name feed the toolbar link.
    /// </summary>
    private TeamChannelSettingsUi _settingsUi = new();
    /// <summary>
    /// Resolved on the first upload and reused for later uploads by the same component instance.
    /// </summary>
    private TeamChannelDocumentUi? DocumentsFolder { get; set; }
    /// <summary>
    /// True when the settings carry a non-blank TeamId; decides whether anything beyond the
    /// no-channel message is loaded or rendered.
    /// </summary>
    private bool TeamsChannelExists { get; set; }

    /// <summary>
    /// Captured during render; Reload, ApplyFilterAsync, Selected and the deletion messages all
    /// reach the table through it.
    /// </summary>
    private SimpleTable<TeamChannelDocumentUi>? _table;

    private TalleRex.Core.WebPortal.Components.FilesUpload.FilesUpload? _filesUpload;

    private ModalDialog? _confirmDeleteModal;

    private FileExistsModalDialog? _fileExistsModalDialog;

    /// <summary>
    /// Empty before the table is captured, so the delete modal's title can be computed on the first
    /// render.
    /// </summary>
    private IReadOnlyList<TeamChannelDocumentUi> Selected => _table?.Selected ?? Array.Empty<TeamChannelDocumentUi>();

    /// <summary>
    /// Unique per instance so the label's for attribute points at this component's input even when
    /// several of these components share a page.
    /// </summary>
    private readonly string _nameFilterId = $"linked-documents-name-filter-{Guid.NewGuid():N}";

    /// <summary>
    /// Filled by InitTableActionTypes; left unset when no channel exists, in which case _user is
    /// also null and the bulk actions that read it are not rendered.
    /// </summary>
    private DropdownItem<TableActionType>[] _actionTypes = null!;

    /// <summary>
    /// Converts to local time and formats with the current culture's short general pattern ("g"); a
    /// null value gives an empty string.
    /// </summary>
    private static string FormatDate(DateTimeOffset? value)
        => value?
            .ToLocalTime()
            .ToString("g", CultureInfo.CurrentCulture)
            ?? string.Empty;

    /// <summary>
    /// The steps run in this order because each depends on the one before: InitSource sets
    /// TeamsChannelExists, the rights need the current user, and the action list needs both _user
    /// and the access flags. Any exception, including corrupted settings, becomes a toast, and the
    /// finally block always clears both flags so the page leaves the spinner state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        _isInitialization = true;
        
        // The using declaration keeps the spinner up until the method exits, after the finally
        // block has run.
        await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);

        try
        {
            // Throws when a team is set but the channel name or folder id is blank, so nothing
            // else is loaded.
            InitSource(await Documents.GetDocumentsUserSettings(UserId));
            if (TeamsChannelExists)
            {
                _user = await Users.GetUserInfo(UserId);
                AuthUser currentUser = await Auth.GetCurrentUser();
                if (currentUser.IsPeer || currentUser.UserId == 1)
                {
                    _hasCurrentUserLinkedServerAdminPartnerOrgAccount = await Documents.HasCurrentUserLinkedServerAdminPartnerOrgAccount();
                }

                if (!ReadOnly)
                {
                    RoleAccessTypeUi permission = AuthHelper.GetPermission(currentUser, AccessControl);
                    // HasFlag with a combined value needs every bit. Example: a permission of
                    // Read|Write|Delete lacks Create, so delete access is false while edit access
                    // is true.
                    _hasDeleteAccess = permission.HasFlag(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete);
                    _hasEditAccess = _hasDeleteAccess || permission.HasFlag(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);
                }

                // Must run after _user and the access flags are set, since it reads both.
                await InitTableActionTypes();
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

    /// <summary>
    /// Called when the table's selection changes; re-rendering lets the delete modal's title and
    /// question follow the new selection.
    /// </summary>
    private void TableSelectedChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Without edit access the list is empty. Otherwise None comes first. Non-administrators,
    /// including the case where _user is null, get only the peer tag actions, while administrators
    /// get org user, location and device tag actions, plus asset ones when the assets policy is
    /// enabled. CustomDelete is appended last only with delete access.
    /// </summary>
    private async Task InitTableActionTypes()
    {
        if (!_hasEditAccess)
        {
            _actionTypes = Array.Empty<DropdownItem<TableActionType>>();
            return;
        }
        
        List<TableActionType> actionTypes = new()
        {
            TableActionType.None,
        };

        if (_user?.Role != UserRoleUi.Administrator)
        {
            actionTypes.Add(TableActionType.AddPeersTag);
            actionTypes.Add(TableActionType.DeletePeersTag);
        }
        else
        {
            AssetsPolicyUi assetsPolicy = await Policies.GetAssetsPolicySettings(UserId);
            if (assetsPolicy.AssetsEnabled)
            {
                actionTypes.Add(TableActionType.AddAssetsTag);
                actionTypes.Add(TableActionType.DeleteAssetsTag);
            }

            actionTypes.Add(TableActionType.AddOrgUsersTag);
            actionTypes.Add(TableActionType.DeleteOrgUsersTag);
            actionTypes.Add(TableActionType.AddLocationsTag);
            actionTypes.Add(TableActionType.DeleteLocationsTag);
            actionTypes.Add(TableActionType.AddDevicesTag);
            actionTypes.Add(TableActionType.DeleteDevicesTag);
        }

        if(_hasDeleteAccess)
            actionTypes.Add(TableActionType.CustomDelete);

        // Each action is paired with its localized caption for the dropdown.
        _actionTypes = actionTypes
            .Select(item => new DropdownItem<TableActionType>(item, item.Localize()))
            .ToArray();
    }

    /// <summary>
    /// Example: with TeamId set and FolderId empty this throws; with TeamId blank it only marks
    /// that no channel exists and checks nothing else.
    /// </summary>
    private void InitSource(TeamChannelSettingsUi settingsUi)
    {
        _settingsUi = settingsUi;
        TeamsChannelExists = !string.IsNullOrWhiteSpace(_settingsUi.TeamId);
        if (TeamsChannelExists)
        {
            if (string.IsNullOrWhiteSpace(settingsUi.ChannelDisplayName) || string.IsNullOrWhiteSpace(settingsUi.FolderId))
            {
                throw new ArgumentNullException(Loc["UserSettingsAreCorrupted"]) ;
            }
        }
    }

    /// <summary>
    /// Data source for the table. With no channel it returns an empty array. On a normal reload it
    /// fetches fresh rows into _documents under a spinner, and during a filter reload it reuses the
    /// cached rows; in both cases the result is filtered by name and tags.
    /// </summary>
    private async Task<TeamChannelDocumentUi[]> LoadData()
    {
        if (TeamsChannelExists)
        {
            if (!_isFiltering)
            {
                _isLoading = true;
                
                await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);
                // Replaces the cache that GetFilteredData and the upload duplicate check read.
                _documents = await GetDocuments();
                _isLoading = false;
            }
            return GetFilteredData();
        }

        return Array.Empty<TeamChannelDocumentUi>();
    }

    /// <summary>
    /// Maps each of the four linked types to its own controller fetch; any other type throws.
    /// </summary>
    private async Task<TeamChannelDocumentUi[]> GetDocuments()
    {
        return LinkedItemType switch
        {
            DocTagType.Location => await Documents.GetLocationDocuments(LinkedItemId),
            DocTagType.Device => await Documents.GetDeviceDocuments(LinkedItemId),
            DocTagType.OrgUser => await Documents.GetActiveUserDocuments(LinkedItemId),
            DocTagType.Assets => await Documents.GetAssetDocuments(LinkedItemId),
            _ => throw new ArgumentOutOfRangeException("LinkedItemType", LinkedItemType, null),
        };
    }

    /// <summary>
    /// Keeps rows whose name contains FilterName ignoring case and that carry every selected tag,
    /// matched on both Id and Type. Example: with filters Location 5 and Device 7, a row tagged
    /// only Location 5 is dropped; with no tags and an empty name, every row stays.
    /// </summary>
    private TeamChannelDocumentUi[] GetFilteredData()
    {
        // Capacity is the cache size, the most rows the result can hold.
        List<TeamChannelDocumentUi> result = new(_documents.Length);

        foreach (TeamChannelDocumentUi item in _documents)
        {
            bool containsName = string.IsNullOrEmpty(FilterName)
                                || item.Name.Contains(FilterName, StringComparison.InvariantCultureIgnoreCase);

            bool containsTag = TagsFilter.Count <= 0
                               || TagsFilter.All(f => item.Tags.Any(tag => tag.Id == f.Id && tag.Type == f.Type));

            if (containsName && containsTag)
            {
                result.Add(item);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// The flag must be set before the reload so LoadData skips the server, and it is cleared once
    /// the reload finishes.
    /// </summary>
    private async Task ApplyFilterAsync()
    {
        _isFiltering = true;
        await _table!.Reload();
        _isFiltering = false;
    }

    /// <summary>
    /// Passes 1000 as the interval to the dispatcher's Throttle; the reload is started without
    /// being awaited, because Throttle takes a plain action.
    /// </summary>
    private void ApplyFilter()
    {
        _searchDebounceDispatcher.Throttle(1000, () =>
        {
            _ = ApplyFilterAsync();
        });
    }

    /// <summary>
    /// Strips the characters the helper treats as invalid in file names, then returns early when
    /// the result equals the current filter ignoring case, since matching is case-insensitive
    /// anyway. Example: changing Report to report causes no reload, and typing a character the
    /// helper removes leaves the value unchanged, so it causes no reload either.
    /// </summary>
    private void OnFilterNameChanged(string? filterName)
    {
        string normalized = DocumentHelper.RemoveInvalidFileNameChars(filterName ?? string.Empty);
        if (string.Equals(FilterName, normalized, StringComparison.InvariantCultureIgnoreCase))
            return;

        FilterName = normalized;
        ApplyFilter();
    }
    
    /// <summary>
    /// Replaces the tag list and schedules the same throttled refilter as the name input.
    /// </summary>
    private void OnTagsFilterChanged(List<DocTag> tags)
    {
        TagsFilter = tags;
        ApplyFilter();
    }

    /// <summary>
    /// Only CustomDelete is handled here, by opening the confirmation modal whose OK button runs
    /// Delete; any other custom action throws.
    /// </summary>
    private async Task HandleCustomActionClick(TableActionType actionType)
    {
        switch (actionType)
        {
            case TableActionType.CustomDelete:
            {
                await _confirmDeleteModal!.OpenDialog();
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
        }
    }

    /// <summary>
    /// Handles files chosen in the upload area. It resolves the item folder once, uploads the files
    /// one by one, collects the ids of what reached the server, then tags them with the linked
    /// item. A failure on one file marks that file failed and shows a toast, and the loop goes on.
    /// A failure outside the loop is also toasted. The finally block always clears the picker,
    /// resets loading and reloads, which refetches from the server because _isFiltering is false.
    /// </summary>
    private async Task FilesUpload(IReadOnlyList<FileUpload> files)
    {
        _isLoading = true;

        try
        {

        // Lazy lookup; later uploads reuse the folder stored by the first call.
        DocumentsFolder ??= await GetDocumentsFolder();

        // Starts with the folder's own id so the folder gets the linked item tag along with the
        // files.
        List<int> docIds = new(files.Count + 1) { DocumentsFolder.Id };

        await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);
        
        foreach (FileUpload file in files)
        {
            try
            {
                file.State = FileUploadState.Uploading;
                await _filesUpload!.CallStateHasChanged();

                // The browser file is copied into memory, read with the picker's MaxFileSize as
                // the limit, to get a byte array for the upload call.
                await using MemoryStream stream = new MemoryStream();

                await using Stream readStream = file.FileData.OpenReadStream(_filesUpload.MaxFileSize);

                await readStream.CopyToAsync(stream);

                // Rewinds after the copy; without it the reader would start at the end of the
                // stream and return no bytes.
                stream.Position = 0;
                byte[] bytes;

                using (BinaryReader reader = new BinaryReader(stream))
                {
                    bytes = reader.ReadBytes((int)stream.Length);
                }

                try
                {
                    // Compares the trimmed file name with the cached listing, ignoring case. A
                    // match asks the user what to do; otherwise the upload uses Fail, so the
                    // server rejects a name clash.
                    if (_documents.Any(i => string.Equals(i.Name, file.FileData.Name.Trim(), StringComparison.CurrentCultureIgnoreCase)))
                    {
                        TeamChannelDocumentUi? uploadedDoc = await FileExistsUpload(file, bytes);
                        if (uploadedDoc != null)
                        {
                            docIds.Add(uploadedDoc.Id);
                        }
                    }
                    else
                    {
                        docIds.Add((await UploadTeamsChannelDocument(file, bytes, DriveItemConflictBehaviorUi.Fail)).Id);
                    }
                }
                catch (ApiException e)
                {
                    // A server error that mentions the file name is treated as a name clash the
                    // cached check missed, and the user is asked as for a known duplicate; any
                    // other API error goes to the per-file handler below.
                    if (e.Message.Contains(file.FileData.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        TeamChannelDocumentUi? uploadedDoc = await FileExistsUpload(file, bytes);
                        if (uploadedDoc != null)
                        {
                            docIds.Add(uploadedDoc.Id);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only this file is marked failed; later files are still tried.
                file.State = FileUploadState.Failed;
                await _filesUpload!.CallStateHasChanged();

                await ErrorHelper.ToastError(CommonJs, ex);
            }
        }

        if (docIds.Count > 0)
        {
            // One tag built from the linked item's id, type and name is applied to the folder and
            // every collected file in a single call.
            DocTag docTag = new() { Id = LinkedItemId, Type = LinkedItemType, Name = LinkedItemName };
            await Doc.AddTags(UserId, DocItemType.TeamsChannelDriveItem, docIds.ToArray(), new[] { docTag });
        }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            // Runs even after errors, so the picker is emptied and the table shows what the server
            // now holds.
            _filesUpload!.ClearFiles();
            _isLoading = false;

            await Reload();
        }
    }

    /// <summary>
    /// Skip marks the file skipped, shows a toast and returns null, so no id is collected; any
    /// other answer uploads with that answer as the conflict behaviour.
    /// </summary>
    private async Task<TeamChannelDocumentUi?> FileExistsUpload(FileUpload file, byte[] bytes)
    {
        FileExistsBehaviorResult result = await _fileExistsModalDialog!.OpenDialog(file.FileData.Name);
        // The dialog is closed here after its result arrives.
        await _fileExistsModalDialog.CloseDialog();
        
        // Pauses 300 ms before the upload or the skip toast continues.
        await Task.Delay(300);

        if (result == FileExistsBehaviorResult.Skip)
        {
            file.State = FileUploadState.Skipped;
            await JsHelper.ToastInfo(CommonJs, string.Format(Loc["FileSkipped"], file.FileData.Name));
        }
        else
        {
            // The cast needs the non-Skip results to share numeric values with the Replace, Rename
            // and Fail behaviours; any other value lands in UploadTeamsChannelDocument's throwing
            // default.
            return await UploadTeamsChannelDocument(file, bytes, (DriveItemConflictBehaviorUi)result);
        }
        
        await _filesUpload!.CallStateHasChanged();

        return null;
    }

    /// <summary>
    /// Uploads into DocumentsFolder, which FilesUpload sets before any call, marks the file
    /// uploaded and shows a toast worded for replace, rename or a plain upload. A behaviour outside
    /// those three throws, but only after the upload call has returned.
    /// </summary>
    private async Task<TeamChannelDocumentUi> UploadTeamsChannelDocument(FileUpload file, byte[] bytes, DriveItemConflictBehaviorUi conflictBehavior)
    {
        TeamChannelDocumentUi uploadedDocument = await Documents.UploadTeamsChannelDocument(UserId, DocumentsFolder!.DriveItemId, file.FileData.Name, bytes, conflictBehavior);

        file.State = FileUploadState.Uploaded;
        switch (conflictBehavior)
        {
            case DriveItemConflictBehaviorUi.Replace:
                // The toasts use the name from the returned document rather than the name of the
                // picked file.
                await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileReplaced"], uploadedDocument.Name));
                break;
            case DriveItemConflictBehaviorUi.Rename:
                await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileRenamed"], uploadedDocument.Name));
                break;
            case DriveItemConflictBehaviorUi.Fail:
                await JsHelper.ToastSuccess(CommonJs, string.Format(Loc["FileUploaded"], uploadedDocument.Name));
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(conflictBehavior), conflictBehavior, null);
        }
        
        await _filesUpload!.CallStateHasChanged();

        return uploadedDocument;
    }
    
    /// <summary>
    /// Dispatches by linked type like GetDocuments; each branch returns the item's own folder,
    /// creating any missing level.
    /// </summary>
    private async Task<TeamChannelDocumentUi> GetDocumentsFolder()
    {
        return LinkedItemType switch
        {
            DocTagType.Location => await GetLocationFolder(),
            DocTagType.Device => await GetDeviceFolder(),
            DocTagType.OrgUser => await GetOrgUserFolder(),
            DocTagType.Assets => await GetAssetFolder(),
            _ => throw new ArgumentOutOfRangeException("LinkedItemType", LinkedItemType, null),
        };
    }

    /// <summary>
    /// Two-level get-or-create: an Assets folder under the channel's root folder, then the per-item
    /// folder named by the helper inside it. Each level is looked up first and created only when
    /// the lookup returns null.
    /// </summary>
    private async Task<TeamChannelDocumentUi> GetAssetFolder()
    {
        string folderName = DocumentHelper.BuildAssetFolderName(LinkedItemId);

        TeamChannelDocumentUi? assetsFolder = await Documents.GetFolder(UserId, _settingsUi.FolderId, "Assets");
        assetsFolder ??= await Documents.CreateFolder(UserId, _settingsUi.FolderId, "Assets");

        TeamChannelDocumentUi rootFolder = assetsFolder;

        TeamChannelDocumentUi? result = await Documents.GetFolder(UserId, rootFolder.DriveItemId, folderName);
        result ??= await Documents.CreateFolder(UserId, rootFolder.DriveItemId, folderName);

        return result;
    }

    /// <summary>
    /// Same get-or-create pattern as the asset folder, under an ActiveUsers folder.
    /// </summary>
    private async Task<TeamChannelDocumentUi> GetOrgUserFolder()
    {
        string folderName = DocumentHelper.BuildActiveUserFolderName(LinkedItemId);
        
        TeamChannelDocumentUi? activeUsersFolder = await Documents.GetFolder(UserId, _settingsUi.FolderId, "ActiveUsers");
        activeUsersFolder ??= await Documents.CreateFolder(UserId, _settingsUi.FolderId, "ActiveUsers");

        TeamChannelDocumentUi rootFolder = activeUsersFolder;

        TeamChannelDocumentUi? result = await Documents.GetFolder(UserId, rootFolder.DriveItemId, folderName);
        result ??= await Documents.CreateFolder(UserId, rootFolder.DriveItemId, folderName);

        return result;
    }

    /// <summary>
    /// Same get-or-create pattern, under a Devices folder.
    /// </summary>
    private async Task<TeamChannelDocumentUi> GetDeviceFolder()
    {
        string folderName = DocumentHelper.BuildDeviceFolderName(LinkedItemId);
        
        TeamChannelDocumentUi? devicesFolder = await Documents.GetFolder(UserId, _settingsUi.FolderId, "Devices");
        devicesFolder ??= await Documents.CreateFolder(UserId, _settingsUi.FolderId, "Devices");

        TeamChannelDocumentUi rootFolder = devicesFolder;

        TeamChannelDocumentUi? result = await Documents.GetFolder(UserId, rootFolder.DriveItemId, folderName);
        result ??= await Documents.CreateFolder(UserId, rootFolder.DriveItemId, folderName);

        return result;
    }

    /// <summary>
    /// Same get-or-create pattern, under a Locations folder.
    /// </summary>
    private async Task<TeamChannelDocumentUi> GetLocationFolder()
    {
        string folderName = DocumentHelper.BuildLocationFolderName(LinkedItemId);
        
        TeamChannelDocumentUi? locationsFolder = await Documents.GetFolder(UserId, _settingsUi.FolderId, "Locations");
        locationsFolder ??= await Documents.CreateFolder(UserId, _settingsUi.FolderId, "Locations");

        TeamChannelDocumentUi rootFolder = locationsFolder;

        TeamChannelDocumentUi? result = await Documents.GetFolder(UserId, rootFolder.DriveItemId, folderName);
        result ??= await Documents.CreateFolder(UserId, rootFolder.DriveItemId, folderName);

        return result;
    }

    /// <summary>
    /// Handler for the refresh button; the extra flag gives the button its own loading indicator
    /// around the shared Reload.
    /// </summary>
    private async Task OnReload()
    {
        _isReLoading = true;
        await Reload();
        _isReLoading = false;
    }
    
    /// <summary>
    /// The table reload calls LoadData, and with _isFiltering false that refetches from the server;
    /// this needs the table reference to have been captured.
    /// </summary>
    private async Task Reload()
    {
        _isLoading = true;
        await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);
        await _table!.Reload();
        _isLoading = false;
    }

    /// <summary>
    /// Reached from the row's download button, which is visible only for files.
    /// </summary>
    private async Task DownloadFile(TeamChannelDocumentUi doc)
    {
        // Ignores clicks while another operation is running. _isLoading is cleared again even
        // when the download throws.
        if (_isLoading)
        {
            return;
        }

        _isLoading = true;
        await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);
        try
        {
        
            // Fetches the bytes by drive item id and hands them to the browser save under the
            // document's name.
            byte[] bytes = await Documents.DownloadTeamsChannelDocument(UserId, doc.DriveItemId);
            await CommonJs.SaveAs(doc.Name, bytes);
        }
        finally
        {
            _isLoading = false;
        }
    }
    
    /// <summary>
    /// Deletes the selected items one at a time by drive item id. The first failing delete stops
    /// the loop and its exception leaves the method, but the finally block still reloads, so items
    /// already deleted vanish from the table.
    /// </summary>
    private async Task Delete()
    {
        _isLoading = true;
        await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);
        try
        {
            foreach (TeamChannelDocumentUi item in Selected)
            {
                await Documents.DeleteTeamsChannelDocument(UserId, item.DriveItemId);
            }
        }
        finally
        {
            _isLoading = false;

            await Reload();
        }
    }
    
    /// <summary>
    /// With one item the title follows its kind; otherwise it is all files, a mix, or the folders
    /// title. An empty selection satisfies All and yields the files title.
    /// </summary>
    private string GetConfirmDeletionTitle()
    {
        if (Selected.Count == 1)
        {
            return Selected[0].IsFolder
                ? Loc["ConfirmFolderDeletionTitle"]
                : Loc["ConfirmFileDeletionTitle"];
        }

        if (Selected.All(f => f.IsFile))
            return Loc["ConfirmFilesDeletionTitle"];

        if (Selected.Any(f => f.IsFile) && Selected.Any(f => f.IsFolder))
            return Loc["ConfirmFilesAndFoldersDeletionTitle"];

        return Loc["ConfirmFoldersDeletionTitle"];
    }

    /// <summary>
    /// Follows the same selection rules as the title; the plural messages get the selected count as
    /// their format argument. Example: three files selected gives the files message formatted with
    /// 3.
    /// </summary>
    private string GetConfirmDeletionQuestionMessage()
    {
        if (Selected.Count == 1)
        {
            return Selected[0].IsFolder
                ? Loc["ConfirmFolderDeletionQuestionMessage"]
                : Loc["ConfirmFileDeletionQuestionMessage"];
        }

        if (Selected.All(f => f.IsFile))
            return string.Format(Loc["ConfirmFilesDeletionQuestionMessage"], _table!.Selected.Count);

        if (Selected.Any(f => f.IsFile) && Selected.Any(f => f.IsFolder))
            return string.Format(Loc["ConfirmFilesAndFoldersQuestionMessage"], _table!.Selected.Count);

        return string.Format(Loc["ConfirmFoldersDeletionQuestionMessage"], _table!.Selected.Count);
    }

    /// <summary>
    /// Wraps the page in Authorize with Read access on AccessControl and passes RenderPage as its
    /// child content, ignoring the access value handed to the fragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(2, "Control", AccessControl);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(documentsAccess => RenderPage));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one of three states: a spinner during initialization, the table with upload area and
    /// dialogs when a channel exists, or a no-channel message. Sequence numbers are constants and
    /// differ across branches, which Blazor's diffing needs to match elements between renders.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-documents-page");

        if (_isInitialization)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "linked-documents-loading");
            builder.AddAttribute(4, "role", "status");
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (TeamsChannelExists)
        {
            builder.OpenElement(7, "div");
            // The modifier class is added only when ReadOnly; otherwise null concatenates as
            // nothing.
            builder.AddAttribute(8, "class", "linked-documents-grid " + (ReadOnly ? "linked-documents-grid--readonly" : null));
            builder.OpenComponent<SimpleTable<TeamChannelDocumentUi>>(9);
            builder.AddComponentParameter(10, "ShowInPanel", ShowInPanel);
            builder.AddComponentParameter(11, "Title", Title);
            builder.AddComponentParameter(12, "IconClass", IconClass);
            builder.AddComponentParameter(13, "ShowPageSize", true);
            builder.AddComponentParameter(14, "Selectable", !ReadOnly);
            builder.AddComponentParameter(15, "SeparateResponsiveControl", true);
            // The table calls LoadData whenever it loads, including on every Reload.
            builder.AddComponentParameter(16, "Data", new Func<Task<TeamChannelDocumentUi[]>>(LoadData));
            builder.AddComponentParameter(17, "DefaultOrderByAsc", (Expression<Func<TeamChannelDocumentUi, object>>)(x => x.Name));
            builder.AddComponentParameter(18, "OnSelectedChanged", EventCallback.Factory.Create<TeamChannelDocumentUi[]>(this, TableSelectedChanged));
            builder.AddAttribute(19, "Columns", (RenderFragment)RenderColumns);
            builder.AddAttribute(20, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.AddAttribute(21, "FilterBar", (RenderFragment)RenderFilterBar);
            builder.AddAttribute(22, "EmptyTemplate", (RenderFragment)RenderEmptyTemplate);
            // The reference is null until the first render completes; Reload, filtering and
            // Selected all depend on it.
            builder.AddComponentReferenceCapture(23, value => _table = (SimpleTable<TeamChannelDocumentUi>)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Omitted in read-only mode, so _filesUpload stays null there.
            if (!ReadOnly)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "linked-documents-upload");
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FilesUpload.FilesUpload>(26);
                builder.AddComponentParameter(27, "OnFilesSelected", EventCallback.Factory.Create<IReadOnlyList<FileUpload>>(this, FilesUpload));
                // Passed on every render, so the picker reflects the current loading state.
                builder.AddComponentParameter(28, "IsLoading", _isLoading);
                builder.AddComponentParameter(29, "HideWhileLoading", false);
                builder.AddComponentParameter(30, "Access", (AuthAccessType?)AuthAccessType.Create);
                builder.AddComponentReferenceCapture(31, value => _filesUpload = (TalleRex.Core.WebPortal.Components.FilesUpload.FilesUpload)value);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "linked-documents-confirm-modal");
            builder.OpenComponent<ModalDialog>(34);
            builder.AddComponentParameter(35, "ShowOkButton", true);
            builder.AddComponentParameter(36, "TitleIconClass", "brilalin-trash");
            builder.AddComponentParameter(37, "OkButtonCaption", (string)Loc["Confirm"]);
            builder.AddComponentParameter(38, "CancelButtonCaption", (string)Loc["Cancel"]);
            builder.AddComponentParameter(39, "OkButtonStyle", ButtonStyle.Danger);
            builder.AddComponentParameter(40, "SaveAccess", (AuthAccessType?)AuthAccessType.Delete);
            builder.AddComponentParameter(41, "CancelAccess", (AuthAccessType?)AuthAccessType.Read);
            // Recomputed on each render from the current selection.
            builder.AddComponentParameter(42, "Title", GetConfirmDeletionTitle());
            // Confirming runs Delete on the selection as it stands at that moment.
            builder.AddComponentParameter(43, "OnOkButtonClick", EventCallback.Factory.Create(this, Delete));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)RenderConfirmDeleteContent);
            builder.AddComponentReferenceCapture(45, value => _confirmDeleteModal = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Rendered whenever the table is, so FilesUpload can open it on a name clash.
            builder.OpenComponent<FileExistsModalDialog>(46);
            builder.AddComponentReferenceCapture(47, value => _fileExistsModalDialog = (FileExistsModalDialog)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "linked-documents-unavailable");
            builder.AddAttribute(50, "role", "status");
            builder.AddMarkupContent(51, "<i class=\"brilalin-folder\" aria-hidden=\"true\"></i>");
            builder.OpenElement(52, "span");
            builder.AddContent(53, this.Localize("NoTeamsChannel"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Defines six columns: name, tags, created, modified, size and actions. Name, dates and size
    /// sort through their Field expressions; the tags and actions columns set no Field.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<TeamChannelDocumentUi, object>>)(x => x.Name));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Width", (int?)220);
        builder.AddComponentParameter(4, "Class", "linked-document-name-column");
        builder.AddAttribute(5, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "linked-document-name-cell");
            cell.OpenElement(2, "span");
            cell.AddAttribute(3, "class", "linked-document-type-icon");
            cell.AddAttribute(4, "title", context.MimeType);
            cell.OpenElement(5, "i");
            cell.AddAttribute(6, "class", DocumentHelper.GetIconFalClass(context));
            cell.AddAttribute(7, "aria-hidden", "true");
            cell.CloseElement();
            cell.CloseElement();
            cell.OpenElement(8, "span");
            cell.AddAttribute(9, "class", "linked-document-name-content");
            // Only users with the linked partner account get a link that opens the document's web
            // URL in a new tab; others see plain text with the name as its tooltip.
            if (_hasCurrentUserLinkedServerAdminPartnerOrgAccount)
            {
                cell.OpenElement(10, "a");
                cell.AddAttribute(11, "class", "linked-document-name-link");
                cell.AddAttribute(12, "href", context.WebUrl);
                cell.AddAttribute(13, "title", (string)Loc["ViewEditOnline"]);
                cell.AddAttribute(14, "target", "_blank");
                // rel keeps the new tab from reaching this page through window.opener and omits
                // the referrer.
                cell.AddAttribute(15, "rel", "noopener noreferrer");
                cell.AddContent(16, context.Name);
                cell.CloseElement();
            }
            else
            {
                cell.OpenElement(17, "span");
                cell.AddAttribute(18, "class", "linked-document-name");
                cell.AddAttribute(19, "title", context.Name);
                cell.AddContent(20, context.Name);
                cell.CloseElement();
            }
            cell.CloseElement();
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(6);
        builder.AddComponentParameter(7, "Title", (string)Loc["Tags"]);
        builder.AddComponentParameter(8, "Width", (int?)180);
        builder.AddComponentParameter(9, "Class", "linked-document-tags-column");
        builder.AddAttribute(10, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "linked-document-tags");
            cell.OpenComponent<Tags>(2);
            cell.AddComponentParameter(3, "Values", context.Tags);
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(11);
        builder.AddComponentParameter(12, "Field", (Expression<Func<TeamChannelDocumentUi, object>>)(x => x.CreatedDateTime));
        builder.AddComponentParameter(13, "Sortable", true);
        builder.AddComponentParameter(14, "Width", (int?)150);
        builder.AddComponentParameter(15, "Class", "linked-document-date-column");
        builder.AddAttribute(16, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "linked-document-date");
            // The tooltip shows the full local date and time while the cell uses FormatDate's
            // short form; a null date gives no tooltip and an empty cell.
            cell.AddAttribute(2, "title", context.CreatedDateTime?.ToLocalTime().ToString("F"));
            cell.AddContent(3, FormatDate(context.CreatedDateTime));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(17);
        builder.AddComponentParameter(18, "Field", (Expression<Func<TeamChannelDocumentUi, object>>)(x => x.LastModifiedDateTime));
        builder.AddComponentParameter(19, "Sortable", true);
        builder.AddComponentParameter(20, "Width", (int?)150);
        builder.AddComponentParameter(21, "Class", "linked-document-date-column");
        builder.AddAttribute(22, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "linked-document-date");
            cell.AddAttribute(2, "title", context.LastModifiedDateTime?.ToLocalTime().ToString("F"));
            cell.AddContent(3, FormatDate(context.LastModifiedDateTime));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(23);
        builder.AddComponentParameter(24, "Field", (Expression<Func<TeamChannelDocumentUi, object>>)(x => x.Size));
        builder.AddComponentParameter(25, "Width", (int?)110);
        builder.AddComponentParameter(26, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(27, "Sortable", true);
        builder.AddComponentParameter(28, "Class", "linked-document-size-column");
        builder.AddAttribute(29, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "linked-document-size");
            // The numeric size is formatted by the shared file size helper, while sorting still
            // uses the raw Size field.
            cell.AddContent(2, FilePresentationHelper.FormatFileSize(context.Size));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TeamChannelDocumentUi>>(30);
        builder.AddComponentParameter(31, "Title", (string)Loc["Actions"]);
        builder.AddComponentParameter(32, "Width", (int?)110);
        builder.AddComponentParameter(33, "MinWidth", (int?)110);
        builder.AddComponentParameter(34, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(35, "Sortable", false);
        builder.AddAttribute(36, "ChildContent", (RenderFragment<TeamChannelDocumentUi>)(context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "linked-document-actions");
            // Stops the click from bubbling to the row, so pressing download doesn't also reach
            // the row's handlers.
            cell.AddEventStopPropagationAttribute(2, "onclick", true);
            cell.OpenComponent<Button>(3);
            cell.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
            cell.AddComponentParameter(5, "Style", ButtonStyle.Link);
            cell.AddComponentParameter(6, "Class", "linked-document-action");
            // Folders get no download button.
            cell.AddComponentParameter(7, "Visible", context.IsFile);
            cell.AddComponentParameter(8, "Disabled", _isLoading);
            cell.AddComponentParameter(9, "IconClass", "brilalin-download");
            cell.AddComponentParameter(10, "title", Loc["Download"]);
            cell.AddComponentParameter(11, "aria-label", Loc["Download"]);
            // Each button captures its own row's document.
            cell.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => DownloadFile(context)));
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Toolbar holding an optional channel link, the refresh button and, when the user is loaded
    /// and editing is allowed, the bulk tag and delete actions.
    /// </summary>
    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-documents-toolbar");

        if (_hasCurrentUserLinkedServerAdminPartnerOrgAccount)
        {
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "linked-documents-online-link");
            // Opens the channel's web URL in a new tab, with the team display name in the title.
            builder.AddAttribute(4, "href", _settingsUi.ChannelWebUrl);
            builder.AddAttribute(5, "title", $"{Loc["ViewEditOnline"]}: {_settingsUi.TeamDisplayName}");
            builder.AddAttribute(6, "target", "_blank");
            builder.AddAttribute(7, "rel", "noopener noreferrer");
            builder.AddMarkupContent(8, "<i class=\"fal fa-external-link-alt\" aria-hidden=\"true\"></i>");
            builder.OpenElement(9, "span");
            builder.AddContent(10, _settingsUi.TeamDisplayName);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<Button>(11);
        builder.AddComponentParameter(12, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(13, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(14, "IconClass", Icons.Class(IconUi.Refresh, IconSize.Medium));
        builder.AddComponentParameter(15, "IsLoading", _isReLoading);
        // Disabled during any load, while only OnReload's own flag shows this button's loading
        // state.
        builder.AddComponentParameter(16, "Disabled", _isLoading);
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, OnReload));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("Reload"))));
        builder.CloseComponent();

        // _user is set only when a channel exists, in the same initialization block that later
        // builds _actionTypes.
        if (_user != null && !ReadOnly)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "linked-documents-bulk-actions");
            builder.OpenComponent<TableActions<TeamChannelDocumentUi>>(21);
            builder.AddComponentParameter(22, "UserRole", _user.Role);
            builder.AddComponentParameter(23, "UserId", (int?)UserId);
            builder.AddComponentParameter(24, "ApplyDisabled", _isLoading);
            builder.AddComponentParameter(25, "ApplyOnSelect", true);
            builder.AddComponentParameter(26, "ShowActionIcons", true);
            builder.AddComponentParameter(27, "DocItemType", DocItemType.TeamsChannelDriveItem);
            builder.AddComponentParameter(28, "ActionTypes", _actionTypes);
            // Custom actions, here only CustomDelete, come back to HandleCustomActionClick.
            builder.AddComponentParameter(29, "OnCustomActionClick", EventCallback.Factory.Create<TableActionType>(this, HandleCustomActionClick));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Name search input and tag selector; both feed the throttled refilter of the cached rows.
    /// </summary>
    private void RenderFilterBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-documents-filters");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "linked-documents-filter-field");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "form-label");
        builder.AddAttribute(6, "for", _nameFilterId);
        builder.AddContent(7, this.Localize("FilterLabel.Name"));
        builder.CloseElement();
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "linked-documents-search-input");
        builder.OpenElement(10, "input");
        builder.AddAttribute(11, "id", _nameFilterId);
        builder.AddAttribute(12, "class", "form-control");
        builder.AddAttribute(13, "placeholder", (string)Loc["SearchByName"]);
        // Read-only while loading, so the filter can't change during a fetch.
        builder.AddAttribute(14, "readonly", _isLoading);
        builder.AddAttribute(15, "value", BindConverter.FormatValue(FilterName));
        // The binder sends each input event to OnFilterNameChanged, with FilterName as the current
        // value; SetUpdatesAttributeName tells Blazor the browser updates value itself.
        builder.AddAttribute(16, "oninput", EventCallback.Factory.CreateBinder(this, OnFilterNameChanged, FilterName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(17, "<i class=\"brilalin-search-loop\" aria-hidden=\"true\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "linked-documents-filter-field linked-documents-tags-filter-field");
        builder.OpenElement(20, "label");
        builder.AddAttribute(21, "class", "form-label");
        builder.AddContent(22, (string)Loc["Tags"]);
        builder.CloseElement();
        builder.OpenComponent<DocsTagsFilter>(23);
        builder.AddComponentParameter(24, "ContainerClass", "linked-documents-tags-filter");
        builder.AddComponentParameter(25, "SelectorsClass", "linked-documents-tag-selector");
        builder.AddComponentParameter(26, "UserId", UserId);
        // The linked item's own tag type is passed as the type to exclude.
        builder.AddComponentParameter(27, "ExcludeTagType", (DocTagType?)LinkedItemType);
        builder.AddComponentParameter(28, "SelectedValuesChanged", EventCallback.Factory.Create<List<DocTag>>(this, OnTagsFilterChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Passed as the table's EmptyTemplate.
    /// </summary>
    private void RenderEmptyTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-documents-empty");
        builder.AddAttribute(2, "role", "status");
        builder.AddMarkupContent(3, "<img src=\"img/ufo-empty-state.svg\" alt>");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "linked-documents-empty-title");
        builder.AddContent(6, (string)Loc["NoDocuments"]);
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "linked-documents-empty-hint");
        builder.AddContent(9, (string)Loc["NoDocumentsHint"]);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Body of the delete modal: one line per selected item with its type icon, followed by the
    /// count-aware question.
    /// </summary>
    private void RenderConfirmDeleteContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-documents-confirm-list custom-scrollbar");
        // Every item reuses the same sequence numbers inside the loop; with no keys set, Blazor
        // matches them by position.
        foreach (TeamChannelDocumentUi item in Selected)
        {
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "linked-documents-confirm-item");
            builder.OpenElement(4, "i");
            builder.AddAttribute(5, "class", DocumentHelper.GetIconFalClass(item));
            builder.AddAttribute(6, "aria-hidden", "true");
            builder.CloseElement();
            builder.AddContent(7, item.Name);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(8, "p");
        builder.AddAttribute(9, "class", "linked-documents-confirm-question");
        builder.AddContent(10, GetConfirmDeletionQuestionMessage());
        builder.CloseElement();
    }
}
