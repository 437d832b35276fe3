/*
 * Shows a hosting package's files as a lazily loaded folder tree and runs file operations on it
 * through modal components and the file-manager API. On initialization it resolves the website
 * root folder name, then loads the root listing, the disk-space quota, the archive-task state and
 * the web policy, one after another. Two selections coexist: the single selected node, which row
 * actions, modals and their completion callbacks act on, and the checked set in SelectedNodes,
 * rebuilt from the tree after each check, load or collapse, which the bulk actions use. Callbacks
 * refresh the tree by refetching the affected folder's children. Download and edit eligibility
 * depend on the cached web policy's editable extensions, and archive work is followed by polling
 * the server's schedule state.
 */
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.TreeView;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/web/file-manager/index")]
    public partial class Index : ComponentBase
    {
        #region Private Members

        /// <summary>
        /// Milliseconds. Serves both as the wait between archive-task polls in
        /// PollForZipTaskRunning and as the timeout of the toasts this page shows.
        /// </summary>
        private const int ZIP_REFRESH_TIME = 5000;
        /// <summary>
        /// Together with UNZIP_MAX_POLLS this caps the unzip wait at 1500 × 400 = 600,000 ms, about
        /// ten minutes, plus the time the status requests themselves take.
        /// </summary>
        private const int UNZIP_POLL_MS = 1500;
        private const int UNZIP_MAX_POLLS = 400;
        /// <summary>
        /// Compared by exact, case-sensitive equality against node names in CheckedValuesChanged
        /// and CanCheckFolder.
        /// </summary>
        private const string LOGS_FOLDER_NAME = "logs";

        /// <summary>
        /// Parents of the archives being unzipped. OnUnzipExecuteStarted fills it and
        /// OnUnzipExecuted takes it over, so those folders can be reloaded once the unzip ends.
        /// </summary>
        private List<FolderNode> _unzipParents = new ();

        /// <summary>
        /// Tree roots. After a successful InitNodes this holds exactly one Home node whose path is
        /// a single backslash. It stays empty if the first load fails.
        /// </summary>
        private IEnumerable<FolderNode> _nodes = Array.Empty<FolderNode>();
        /// <summary>
        /// Set in the finally block of HandleNodeRequest, so it becomes true after the first load
        /// attempt even when that attempt fails.
        /// </summary>
        private bool _isLoaded;
        private bool _isZipTaskRunning;
        private bool _isDownloading;
        private bool _isCalculateDiskSpaceTaskRunning;
        /// <summary>
        /// The checked nodes used by the bulk actions, distinct from _selectedNode. Only
        /// SetSelectedNodes reassigns it, always with a fresh array.
        /// </summary>
        private IEnumerable<FolderNode> SelectedNodes { get; set; } = ArraySegment<FolderNode>.Empty;
        /// <summary>
        /// Target of the row actions and the modal callbacks. It is null before the first load and
        /// after a delete or move completes.
        /// </summary>
        private FolderNode? _selectedNode;
        private QuotaValueInfoUi? _diskSpaceQuota;
        private WebPolicyUi? _webPolicy;
        /// <summary>
        /// Directories whose row currently shows Reload as busy. Membership is what makes
        /// ReloadWithFeedback ignore a repeated click.
        /// </summary>
        private readonly HashSet<FolderNode> _reloadingNodes = new();

        /// <summary>
        /// Modal references declared non-null with default!. Each use in this class is in an event
        /// handler or modal callback, none during initialization.
        /// </summary>
        private UploadFileModal UploadFileModalRef = default!;
        private CreateFileModal CreateFileModalRef = default!;
        private CreateFolderModal CreateFolderModalRef = default!;
        private ZipModal ZipModalRef = default!;
        private CopyModal CopyModalRef = default!;
        private MoveModal MoveModalRef = default!;
        private DeleteModal DeleteModalRef = default!;
        private RenameModal RenameModalRef = default!;
        private EditFileModal EditFileModalRef = default!;
        private EditPermissionsModal EditPermissionsModalRef = default!;

        private FileBulkAction? _noBulkAction;

        /// <summary>
        /// Minimum time, in milliseconds, that the Reload busy state stays visible.
        /// </summary>
        private const int RELOAD_FEEDBACK_MS = 700;

        #endregion Private Members

        #region Injection

        [Inject]
        protected IJSRuntime Js { get; set; } = default!;

        [Inject]
        protected CommonJS CommonJs { get; set; } = default!;

        [Inject]
        protected IFileManagerController FileManagerController { get; set; } = default!;

        [Inject]
        protected IWebsiteController WebsiteController { get; set; } = default!;

        [Inject]
        protected IWebPoliciesController WebPoliciesController { get; set; } = default!;

        #endregion Injection

        #region Parameters

        /// <summary>
        /// Used for the root-folder-name and web-policy lookups. PackageId below keys every
        /// listing, quota, schedule and download request.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// A null name counts as not an archive. EndsWith with a string argument compares
        /// case-sensitively under the current culture, so an upper-case extension disables Unzip.
        /// </summary>
        private bool IsUnzipDisabled => !SelectedNodes.Any() || !SelectedNodes.All(x => x.Name?.EndsWith(FileManagerHelper.ARCHIVE_FORMAT) ?? false);

        private bool IsZipDisabled => !SelectedNodes.Any();

        /// <summary>
        /// When no authorization control cascades down, OnNodeDoubleClickAsync skips the
        /// write-access check.
        /// </summary>
        [CascadingParameter] public IAuthorizeControl? AuthControl { get; set; }

        #endregion Parameters

        #region Fragment-reference captures
        private TreeView<FolderNode>? TreeViewRef { get; set; }
        #endregion Fragment-reference captures
        #region Lifecycle Events

        /// <summary>
        /// The steps run one after another. Only the node load handles its own errors; an exception
        /// from any other step ends initialization before the steps after it run.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await InitRootFolderName();

            await InitNodes();

            await InitQuotas();

            await IsZipTaskRunning();

            await LoadWebPolicy();

            await base.OnInitializedAsync();
        }

        #endregion Lifecycle Events

        #region Events

        /// <summary>
        /// Starts as "wwwroot" and is replaced by InitRootFolderName. Row actions and checking
        /// compare node names against it to protect the website root folder.
        /// </summary>
        private string ROOT_FOLDER_NAME = "wwwroot";

        /// <summary>
        /// Builds the bulk-action selector items. Every action needs at least one checked item;
        /// Unzip also needs every checked item to be an archive, and Download needs every
        /// checked item to be a downloadable file.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<FileBulkAction?>> GetBulkActionItems()
        {
            bool hasSelection = SelectedNodes.Any();

            return new[]
            {
                new DropdownSelectorItem<FileBulkAction?>(
                    FileBulkAction.Move,
                    LocalizationHelper.Localize<Index>(this, "Action_Move"),
                    !hasSelection,
                    Icons.Class(IconUi.IconMove15, IconSize.Every_15)),
                new DropdownSelectorItem<FileBulkAction?>(
                    FileBulkAction.Zip,
                    LocalizationHelper.Localize<Index>(this, "Action_Zip"),
                    IsZipDisabled,
                    Icons.Class(IconUi.IconZip01, IconSize.Every_15)),
                new DropdownSelectorItem<FileBulkAction?>(
                    FileBulkAction.Unzip,
                    LocalizationHelper.Localize<Index>(this, "Action_Unzip"),
                    IsUnzipDisabled,
                    Icons.Class(IconUi.IconUnzip01, IconSize.Every_15)),
                new DropdownSelectorItem<FileBulkAction?>(
                    FileBulkAction.Download,
                    LocalizationHelper.Localize<Index>(this, "Download"),
                    !hasSelection || !SelectedNodes.All(IsDownloadable),
                    Icons.Class(IconUi.IconDownload15, IconSize.Every_15)),
                new DropdownSelectorItem<FileBulkAction?>(
                    FileBulkAction.Delete,
                    LocalizationHelper.Localize<Index>(this, "Action_Multiple_Delete"),
                    !hasSelection,
                    Icons.Class(IconUi.IconDelete15, IconSize.Every_15))
            };
        }

        /// <summary>
        /// A null action, or one not listed, does nothing. Unzip goes straight to the zip modal's
        /// Unzip without opening a dialog first.
        /// </summary>
        private async Task OnBulkActionSelected(FileBulkAction? action)
        {
            switch (action)
            {
                case FileBulkAction.Move:
                    await MoveModalRef.OpenDialog(SelectedNodes);
                    break;
                case FileBulkAction.Zip:
                    await ZipModalRef.OpenDialog(SelectedNodes);
                    break;
                case FileBulkAction.Unzip:
                    await ZipModalRef.Unzip(SelectedNodes);
                    break;
                case FileBulkAction.Download:
                    await MultipleDownload();
                    break;
                case FileBulkAction.Delete:
                    await DeleteModalRef.OpenDialog(SelectedNodes);
                    break;
            }
        }

        /// <summary>
        /// Joins the available parts with " · ". A file gives "size · time", a directory only the
        /// time, and a node with the default Changed value and no size part gives an empty string.
        /// </summary>
        private static string GetNodeSummary(FolderNode node)
        {
            List<string> parts = new();

            if (!node.IsDirectory)
            {
                parts.Add(FilePresentationHelper.FormatFileSize(node.Size));
            }

            if (node.Changed != default)
            {
                parts.Add(node.Changed.ToString("g", CultureInfo.CurrentCulture));
            }

            return string.Join(" · ", parts);
        }

        /// <summary>
        /// The overflow menu entries for one node row. Reload, Upload, Create file and Create
        /// folder are only available on directories; the root node gets nothing else. Edit
        /// content is offered only on editable text files, Download only on files that match
        /// the editable extensions policy. The website-root nodes cannot be moved, renamed or
        /// deleted.
        /// </summary>
        private IReadOnlyList<FileRowActionItem> GetRowActions(FolderNode node)
        {
            List<FileRowActionItem> actions = new();

            // The Home node built in InitNodes is the only node given this path.
            bool isRoot = node.Path == @"\";
            // Contains is a substring test. With ROOT_FOLDER_NAME "wwwroot", a node named
            // "wwwroot_backup" is also treated as a website root and loses Move, Rename and
            // Delete.
            bool isWebsiteRoot = string.IsNullOrEmpty(node.Name) || node.Name.Contains(ROOT_FOLDER_NAME);

            if (node.IsDirectory)
            {
                // Reload is a primary action only on the Home node.
                actions.Add(new FileRowActionItem(FileRowAction.Reload, LocalizationHelper.Localize<Index>(this, "Action_Reload"), IconUi.IconSync15, IsPrimary: isRoot));
                actions.Add(new FileRowActionItem(FileRowAction.Upload, LocalizationHelper.Localize<Index>(this, "Action_Upload"), IconUi.IconUpload15, IsPrimary: true));
                actions.Add(new FileRowActionItem(FileRowAction.CreateFile, LocalizationHelper.Localize<Index>(this, "Action_CreateFile"), IconUi.IconFile15));
                actions.Add(new FileRowActionItem(FileRowAction.CreateFolder, LocalizationHelper.Localize<Index>(this, "Action_CreateFolder"), IconUi.IconFolderPlus15, IsPrimary: true));
            }

            // The Home node stops here, so it gets only the four directory actions.
            if (isRoot)
            {
                return actions;
            }

            // Directories have no dotted extension in most cases, so this is normally false for
            // them. It only gates Download, which also requires a file.
            bool isEditableFile = IncludeInEditableExtensions(node.Name);

            actions.Add(new FileRowActionItem(FileRowAction.Copy, LocalizationHelper.Localize<Index>(this, "Action_Copy"), IconUi.IconCopy15));

            if (!isWebsiteRoot)
            {
                actions.Add(new FileRowActionItem(FileRowAction.Move, LocalizationHelper.Localize<Index>(this, "Action_Move"), IconUi.IconMove15));
            }

            if (CanEditContent(node))
            {
                actions.Add(new FileRowActionItem(FileRowAction.EditContent, LocalizationHelper.Localize<Index>(this, "EditContent"), IconUi.IconEdit15, IsPrimary: true));
            }

            actions.Add(new FileRowActionItem(FileRowAction.EditPermissions, LocalizationHelper.Localize<Index>(this, "EditPermissions"), IconUi.IconKey15));

            if (!node.IsDirectory && isEditableFile)
            {
                actions.Add(new FileRowActionItem(FileRowAction.Download, LocalizationHelper.Localize<Index>(this, "Download"), IconUi.IconDownload15, IsPrimary: true));
            }

            if (!isWebsiteRoot)
            {
                actions.Add(new FileRowActionItem(FileRowAction.Rename, LocalizationHelper.Localize<Index>(this, "Rename"), IconUi.IconRename15));
                actions.Add(new FileRowActionItem(FileRowAction.Delete, LocalizationHelper.Localize<Index>(this, "Action_Delete"), IconUi.IconDelete15, IsPrimary: true, IsDanger: true));
            }

            return actions;
        }

        /// <summary>
        /// Same rule as the Download row action. GetBulkActionItems applies it to every checked
        /// node to enable bulk Download.
        /// </summary>
        private bool IsDownloadable(FolderNode node)
        {
            return !node.IsDirectory && IncludeInEditableExtensions(node.Name);
        }

        /// <summary>
        /// A file can be opened in the content editor only when it is text and its extension
        /// is on the editable-extensions policy.
        /// </summary>
        private bool CanEditContent(FolderNode node)
        {
            // IsEditable is carried on the node itself, while the extension test depends on
            // _webPolicy. Before the policy has loaded, IncludeInEditableExtensions returns false
            // and nothing is editable.
            return node.IsEditable && IncludeInEditableExtensions(node.Name);
        }

        /// <summary>
        /// Double-clicking a folder name toggles it. Double-clicking a file opens the content
        /// editor, but only when the file is text (<see cref="FolderNode.IsEditable"/>), its
        /// extension is on the editable-extensions policy and the user has write access.
        /// A file that cannot be edited gets a "cannot be opened" toast instead.
        /// </summary>
        private async Task OnNodeDoubleClickAsync(FolderNode node)
        {
            if (node.IsDirectory)
            {
                await ToggleNodeAsync(node);
                return;
            }

            if (!CanEditContent(node))
            {
                // The file name is formatted into the localized message.
                await JsHelper.ToastWarning(Js, string.Format(CultureInfo.CurrentCulture, LocalizationHelper.Localize<Index>(this, "FileCannotBeOpened"), node.Name), timeout: ZIP_REFRESH_TIME);
                return;
            }

            // A user without write access gets no message; the double-click simply does nothing.
            if (AuthControl is not null && !await AuthControl.HasAccess(AuthAccessType.ActionWrite))
            {
                return;
            }

            await OnRowActionAsync(node, FileRowAction.EditContent);
        }

        /// <summary>
        /// Collapsing clears the children, so expanding again always refetches them. A collapsed
        /// folder whose HasChildren is false is left as it is.
        /// </summary>
        private async Task ToggleNodeAsync(FolderNode node)
        {
            if (node.IsExpanded)
            {
                OnCollapse(node);
            }
            else if (node.HasChildren)
            {
                await LoadNodes(node);
            }
        }

        /// <summary>
        /// Runs one per-node row action. The row's node is selected first, because the modals
        /// and the download helpers work on whichever node is selected at the time.
        /// </summary>
        private async Task OnRowActionAsync(FolderNode node, FileRowAction action)
        {
            // Reference comparison, so a node object recreated by a reload counts as a new
            // selection even when it has the same path.
            if (!ReferenceEquals(_selectedNode, node))
            {
                ChangeFolderNode(node);
                StateHasChanged();

                // Let the modals render with the newly selected path before one is opened.
                await Task.Yield();
            }

            switch (action)
            {
                case FileRowAction.Reload:
                    await ReloadWithFeedback(node);
                    break;
                case FileRowAction.Upload:
                    await UploadFileModalRef.OpenDialog(node);
                    break;
                case FileRowAction.CreateFile:
                    await CreateFileModalRef.OpenDialog(node);
                    break;
                case FileRowAction.CreateFolder:
                    await CreateFolderModalRef.OpenDialog(node);
                    break;
                case FileRowAction.Copy:
                    await CopyModalRef.OpenDialog(node);
                    break;
                case FileRowAction.Move:
                    await MoveModalRef.OpenDialog([node]);
                    break;
                case FileRowAction.EditContent:
                    // These three modals take no node argument. They read the selection set just
                    // above, and the rename modal's name was already filled in by
                    // ChangeFolderNode.
                    await EditFileModalRef.OpenDialog();
                    break;
                case FileRowAction.EditPermissions:
                    await EditPermissionsModalRef.OpenDialog();
                    break;
                case FileRowAction.Download:
                    await Download(node);
                    break;
                case FileRowAction.Rename:
                    await RenameModalRef.Ref.OpenDialog();
                    break;
                case FileRowAction.Delete:
                    await DeleteModalRef.OpenDialog(new List<FolderNode> { node });
                    break;
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Keeps the last backslash-separated segment of the server path. For example
        /// "D:\sites\demo\public" gives "public". A value without a backslash is used whole, and an
        /// empty response keeps the default.
        /// </summary>
        private async Task InitRootFolderName()
        {
            string responseResult = await WebsiteController.GetRootFolderName(UserId);

            if (!string.IsNullOrEmpty(responseResult))
            {
                string[] splittedFolder = responseResult.Split(@"\");

                ROOT_FOLDER_NAME = splittedFolder.Length > 1 ? splittedFolder[^1] : responseResult;
            }
        }

        /// <summary>
        /// Any exception from the request becomes an error toast and is not rethrown, so callers go
        /// on with their follow-up steps either way.
        /// </summary>
        private async Task HandleNodeRequest(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "FilesLoadingError"), ZIP_REFRESH_TIME);
            }
            finally
            {
                _isLoaded = true;
            }
        }

        /// <summary>
        /// The selection is cleared first. If the listing fails, _selectedNode stays null and
        /// _nodes keeps its previous value.
        /// </summary>
        private async Task InitNodes()
        {
            _selectedNode = null; 
                
            await HandleNodeRequest(async () =>
            {
                var response = await FileManagerController.GetFiles(PackageId, @"\");

                FolderNode rootNode = new ()
                {
                    Name = LocalizationHelper.Localize<Index>(this, "Home"),
                    Path = @"\",
                    IsDirectory = true,
                    IsExpanded = true,
                    IsSelected = true,
                    HasChildren = true
                };

                // The mapped children get rootNode as their parent, which ReloadParent,
                // HandleOnDeleted and the logs-folder checks rely on.
                rootNode.Children = FileManagerHelper.MapFolderNodes(response, rootNode);

                _selectedNode = rootNode;

                _nodes = new List<FolderNode> { rootNode };
            });
        }

        private async Task InitQuotas()
        {
            _diskSpaceQuota = await FileManagerController.GetDiskSpaceQuota(PackageId);
        }

        /// <summary>
        /// Replaces a folder's children with a fresh listing. Because the old children are cleared
        /// before the request, a failed request leaves the folder empty.
        /// </summary>
        private async Task LoadNodes(FolderNode node)
        {
            node.IsLoadingChildren = true;
            node.Children?.Clear();

            await HandleNodeRequest(async () =>
            {
                if (string.IsNullOrEmpty(node.Path))
                {
                    return;
                }

                var response = await FileManagerController.GetFiles(PackageId, node.Path);

                node.Children = FileManagerHelper.MapFolderNodes(response, node);
                node.IsExpanded = true;
                // A refreshed folder always comes back unchecked, and HasChildren follows the new
                // listing, so an empty folder loses its expander.
                node.IsChecked = false;
                node.HasChildren = node.Children.Any();
            });

            // Reached whether the request succeeded or failed, because HandleNodeRequest catches
            // the exception.
            node.IsLoadingChildren = false;

            // Descendants that were checked under the old children are gone, so the checked set
            // must be rebuilt.
            SetSelectedNodes();
        }

        private FileRowAction? GetBusyAction(FolderNode node)
        {
            return _reloadingNodes.Contains(node) ? FileRowAction.Reload : null;
        }

        /// <summary>
        /// Reloads one directory while its row shows the Reload action as busy. A second reload
        /// of the same node is ignored while one is already running. The busy state is kept up
        /// for at least a short delay even when the listing answers at once, so it is actually
        /// seen instead of flickering by.
        /// </summary>
        private async Task ReloadWithFeedback(FolderNode node)
        {
            // HashSet.Add returns false when the node is already present, so a reload that is
            // already running is not started twice.
            if (!_reloadingNodes.Add(node))
            {
                return;
            }

            StateHasChanged();

            try
            {
                // Waits for whichever takes longer. A 200 ms listing keeps the busy state for 700
                // ms, while a 1500 ms listing keeps it for 1500 ms. LoadNodes reports its own
                // errors, so this normally completes.
                await Task.WhenAll(Reload(node), Task.Delay(RELOAD_FEEDBACK_MS));
            }
            finally
            {
                _reloadingNodes.Remove(node);
                StateHasChanged();
            }
        }

        private async Task Reload(FolderNode? node)
        {
            if (node is null)
            {
                return;
            }

            await LoadNodes(node);
        }

        /// <summary>
        /// Used after an archive task finishes. It does nothing when nothing is selected or the
        /// selection is the Home node.
        /// </summary>
        private async Task ReloadParent()
        {
            if (_selectedNode?.ParentNode is null)
            {
                return;
            }

            await LoadNodes(_selectedNode.ParentNode);
        }

        /// <summary>
        /// The whole path is escaped as a single URL segment. For example "\docs\a b.txt" becomes
        /// "%5Cdocs%5Ca%20b.txt".
        /// </summary>
        private string GenerateDownloadLink(string path)
        {
            string encodedPath = Uri.EscapeDataString(path);

            return $"api/Web/FileManager/DownloadFile/{PackageId}/{encodedPath}";
        }

        /// <summary>
        /// Each path becomes a repeated "paths" query parameter. For package 7 and paths "\a.txt"
        /// and "\b.txt" the link is
        /// "api/Web/FileManager/DownloadFiles/7?paths=%5Ca.txt&amp;paths=%5Cb.txt".
        /// </summary>
        private string GenerateDownloadLinkForMultipleFiles(string[] paths)
        {
            StringBuilder result = new ($"api/Web/FileManager/DownloadFiles/{PackageId}?");

            foreach (string path in paths)
            {
                result.AppendFormat("paths={0}&", Uri.EscapeDataString(path));
            }

            if (paths.Length != 0)
            {
                // Drops the trailing "&". With no paths the link ends in a bare "?".
                result.Length--;
            }

            return result.ToString();
        }

        /// <summary>
        /// Downloads one file after checking its extension against the web policy, which is fetched
        /// first if it is not cached yet. A rejected extension throws, and the catch turns that
        /// into an error toast with the exception's message.
        /// </summary>
        private async Task Download(FolderNode? node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name) || string.IsNullOrEmpty(node.Path))
            {
                return;
            }

            if (node.IsDirectory)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "SelectedItemIsNotAFile"), timeout: ZIP_REFRESH_TIME);
                return;
            }

            try
            {
                _isDownloading = true;

                await LoadWebPolicy();
                CheckFileExtension(node.Name);

                // When the policy's request-filtering switch is set, even a single file is fetched
                // through the multi-file endpoint and saved as "archive.zip".
                if (_webPolicy?.FileManagerSettings?.DisableIISRequestFiltering ?? false)
                {
                    await CommonJs.SaveByLink("archive.zip", GenerateDownloadLinkForMultipleFiles(new[] { node.Path }));
                }
                else
                {
                    await CommonJs.SaveByLink(node.Name, GenerateDownloadLink(node.Path));
                }

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "DownloadSuccess"), timeout: ZIP_REFRESH_TIME);
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "DownloadError"), ex.Message, timeout: ZIP_REFRESH_TIME);
            }
            finally
            {
                _isDownloading = false;
            }
        }

        /// <summary>
        /// Nodes without a path are skipped without notice. A checked folder or a rejected
        /// extension aborts the whole download before any link is requested, and all remaining
        /// files go out as one "archive.zip".
        /// </summary>
        private async Task MultipleDownload()
        {
            var nodes = SelectedNodes.Where(x => !string.IsNullOrEmpty(x.Path)).ToArray();

            try
            {
                _isDownloading = true;

                await LoadWebPolicy();

                foreach (FolderNode node in nodes)
                {
                    if (node.IsDirectory)
                    {
                        // Throwing routes control to the catch, whose toast shows this localized
                        // message.
                        throw new Exception(LocalizationHelper.Localize<Index>(this, "CannotDownloadFolder"));
                    }

                    CheckFileExtension(node.Name);
                }

                await CommonJs.SaveByLink("archive.zip", GenerateDownloadLinkForMultipleFiles(nodes.Select(x => x.Path).ToArray()));
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "DownloadSuccess"), timeout: ZIP_REFRESH_TIME);
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "DownloadError"), ex.Message, timeout: ZIP_REFRESH_TIME);
            }
            finally
            {
                _isDownloading = false;
            }
        }

        /// <summary>
        /// Clearing the children drops any checked descendants from SelectedNodes and makes the
        /// next expand refetch them.
        /// </summary>
        private void OnCollapse(FolderNode node)
        {
            node.IsExpanded = false;
            node.Children?.Clear();

            SetSelectedNodes();
        }

        /// <summary>
        /// Prefills the rename modal with the node's name, so it is ready before the dialog opens.
        /// </summary>
        private void ChangeFolderNode(FolderNode node)
        {
            _selectedNode = node;
            _selectedNode.IsSelected = true;
            RenameModalRef.SetName(_selectedNode.Name);
        }

        /// <summary>
        /// Syncs the checked state of a node, its loaded subtree and its own flag. With value null
        /// an expanded folder toggles: if every eligible child is checked, all children are
        /// cleared, otherwise all are checked. A value of true or false forces that state onto the
        /// children. For example, an expanded folder holding one checked and one unchecked file,
        /// called with null, checks both and then becomes checked itself; a second call clears all
        /// three.
        /// </summary>
        private void CheckedValuesChanged(FolderNode node, bool? value = null)
        {
            // If the folder is logs folder or the selected folder is a child folder of logs folder, the selection is cleared.
            if (node.Name == LOGS_FOLDER_NAME
                || node.ParentNode?.Name == LOGS_FOLDER_NAME
                || node.ParentNode?.ParentNode?.Name == LOGS_FOLDER_NAME)
            {
                node.IsChecked = false;
                SetSelectedNodes();
                return;
            }

            if (!node.IsDirectory)
            {
                SetSelectedNodes();
                return;
            }

            // The folder is collapsed or not loaded, so only its own flag matters.
            if (!node.IsExpanded)
            {
                //This method is called when the parent node is checked or unchecked.
                if (node.Name == ROOT_FOLDER_NAME)
                {
                    node.IsChecked = false;
                }

                SetSelectedNodes();
                return;
            }

            if (node.Children?.Any() ?? false)
            {
                // If the children are not inside the logs folder, they are checked or unchecked.
                if (!node.Children!.Any(x => x.ParentNode!.Name == LOGS_FOLDER_NAME))
                {
                    // Only collapsed children that are not root- or logs-named take part in the
                    // all-checked test, but the loop below still sets every child.
                    if (node.Children!
                            .Where(x => x.Name != ROOT_FOLDER_NAME && x.Name != LOGS_FOLDER_NAME && !x.IsExpanded)
                            .All(x => x.IsChecked))
                    {
                        foreach (FolderNode subNode in node.Children!)
                        {
                            // A value of null or false clears the child, while true checks it.
                            subNode.IsChecked = value.HasValue && value.Value;

                            if (subNode.HasChildren)
                            {
                                CheckedValuesChanged(subNode, value: false);
                            }
                        }
                    }
                    else
                    {
                        foreach (FolderNode subNode in node.Children!)
                        {
                            // A value of null or true checks the child, while false clears it.
                            subNode.IsChecked = !value.HasValue || value.Value;

                            if (subNode.HasChildren)
                            {
                                if (subNode.Name == ROOT_FOLDER_NAME || subNode.Name == LOGS_FOLDER_NAME)
                                {
                                    subNode.IsChecked = false;
                                    subNode.ParentNode!.IsChecked = false;
                                }

                                CheckedValuesChanged(subNode, value: true);
                            }
                        }
                    }
                }
            }

            // A folder stays checked only if it is checkable, has loaded children and all of them
            // are checked, so an expanded empty folder always ends up unchecked.
            node.IsChecked = CanCheckFolder(node) && (node.Children?.Any() ?? false) && node.Children!.All(x => x.IsChecked);
            SetSelectedNodes();
        }

        /// <summary>
        /// Excludes the Home node, the website root folder and the logs folder from being checked
        /// as a whole.
        /// </summary>
        private bool CanCheckFolder(FolderNode node)
        {
            return node.Path != @"\" && node.Name != ROOT_FOLDER_NAME && node.Name != LOGS_FOLDER_NAME;
        }

        /// <summary>
        /// Returns checked nodes and descends only into unchecked folders. A checked folder
        /// therefore stands for its whole subtree, and its checked children are not listed again.
        /// Descendants come before the checked nodes of the current level.
        /// </summary>
        private static IEnumerable<FolderNode> GetCheckedNodes(IEnumerable<FolderNode>? nodes)
        {
            if (nodes is null)
            {
                return Array.Empty<FolderNode>();
            }

            return nodes.Where(n => n.HasChildren && !n.IsChecked)
                                    .SelectMany(n => GetCheckedNodes(n.Children))
                                    .Concat(nodes.Where(n => n.IsChecked))
                                    .ToArray();
        }

        /// <summary>
        /// Recomputes the checked-node selection that the bulk actions operate on.
        /// </summary>
        private void SetSelectedNodes()
        {
            // Top-level nodes are included only when checked themselves, but their children are
            // always walked.
            SelectedNodes = _nodes.SelectMany(n => GetCheckedNodes(n.Children))
                                  .Concat(_nodes.Where(n => n.IsChecked))
                                  .ToArray();
        }

        /// <summary>
        /// Marks the folder as having children before reloading it. LoadNodes then sets the flag
        /// from the actual listing.
        /// </summary>
        private async Task HandleOnCreated()
        {
            if (_selectedNode is null)
            {
                return;
            }

            _selectedNode.HasChildren = true;

            await LoadNodes(_selectedNode);
        }

        
        /// <summary>
        /// Only the selected node's parent is reloaded, including when the delete ran on checked
        /// nodes. Nothing happens when the selection is null or the Home node.
        /// </summary>
        private async Task HandleOnDeleted()
        {
            if (_selectedNode?.ParentNode is null)
            {
                return;
            }

            await LoadNodes(_selectedNode.ParentNode);

            _selectedNode = null;
            RenameModalRef.SetName(null);
        }

        /// <summary>
        /// Shows the selected node as busy while the rename runs. The later reload of its parent
        /// rebuilds that folder's children.
        /// </summary>
        private void HandleOnRenameProcessStarted()
        {
            if(_selectedNode is null)
            {
                return;
            }

            _selectedNode.IsLoadingChildren = true;
        }

        /// <summary>
        /// Reloads the parent so the entry appears under its new name.
        /// </summary>
        private async Task HandleOnRenamed(string name)
        {
            if (_selectedNode?.ParentNode is null)
            {
                return;
            }

            await LoadNodes(_selectedNode.ParentNode);
        }

        /// <summary>
        /// First handles the source like a delete, which reloads the old parent and clears the
        /// selection. Then it reloads the destination folder if it can be found in the tree.
        /// </summary>
        private async Task HandleOnMoved(string path)
        {
            await HandleOnDeleted();

            FolderNode? targetFolderNode = FileManagerHelper.FindNode(_nodes, path);

            if (targetFolderNode is null)
            {
                return;
            }

            targetFolderNode.HasChildren = true;

            await LoadNodes(targetFolderNode);
        }

        /// <summary>
        /// Unlike a move, the selection is kept. A destination that is not in the loaded tree is
        /// not refreshed.
        /// </summary>
        private async Task HandleOnCopied(string path)
        {
            FolderNode? targetFolderNode = FileManagerHelper.FindNode(_nodes, path);

            if (targetFolderNode is not null)
            {
                targetFolderNode.HasChildren = true;

                await LoadNodes(targetFolderNode);
            }
        }

        /// <summary>
        /// Starts the disk-space calculation only after a yes/no confirmation. The success toast
        /// reports that the task was started on the server.
        /// </summary>
        private async Task CalculateDiskSpace()
        {
            if (!await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<Index>(this, "CalculateDiskSpaceConfirmText"), null))
            {
                return;
            }

            try
            {
                _isCalculateDiskSpaceTaskRunning = true;

                await FileManagerController.CalculateDiskSpace(PackageId);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "CalculateDiskSpaceTask"), timeout: ZIP_REFRESH_TIME);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "CalculateDiskSpaceError"), ZIP_REFRESH_TIME);
            }
            finally
            {
                _isCalculateDiskSpaceTaskRunning = false;
            }
        }

        /// <summary>
        /// The next LoadNodes of this node resets the flag.
        /// </summary>
        private void OnUploadStarted()
        {
            if (_selectedNode is null)
            {
                return;
            }

            _selectedNode.IsLoadingChildren = true;
        }

        /// <summary>
        /// The archive task counts as running while the server reports this named schedule as
        /// enabled.
        /// </summary>
        private async Task IsZipTaskRunning()
        {
            _isZipTaskRunning = await FileManagerController.IsScheduleEnabled(PackageId, "SCHEDULE_TASK_ZIP_FILES");
        }

        /// <summary>
        /// The do-while waits 5000 ms before the first check and keeps polling, with no limit, for
        /// as long as the schedule stays enabled. Then it reloads the selected node's parent.
        /// </summary>
        private async Task PollForZipTaskRunning()
        {
            do
            {
                await Task.Delay(ZIP_REFRESH_TIME);
                await IsZipTaskRunning();
            } while (_isZipTaskRunning);

            await ReloadParent();
        }

        /// <summary>
        /// Set before the server confirms the task, so the page shows the task as busy at once.
        /// </summary>
        private void OnZipStarted()
        {
            _isZipTaskRunning = true;
        }

        private async Task OnZipTaskRunExecuted()
        {
            await PollForZipTaskRunning();
        }

        /// <summary>
        /// Parents are collected without duplicates; OfType drops null parents. Two checked
        /// archives in the same folder yield that folder once.
        /// </summary>
        private void OnUnzipExecuteStarted()
        {
            _unzipParents = SelectedNodes.Select(x => x.ParentNode).OfType<FolderNode>().Distinct().ToList();

            foreach (FolderNode? parent in _unzipParents)
            {
                parent!.IsLoadingChildren = true;
            }
        }

        /// <summary>
        /// Polls until the server reports the unzip finished, then reloads the folders captured at
        /// start. The list is swapped first so an unzip started during the wait keeps its own
        /// parents.
        /// </summary>
        private async Task OnUnzipExecuted()
        {
            List<FolderNode> parents = _unzipParents;
            _unzipParents = new List<FolderNode>();

            _isZipTaskRunning = true;
            StateHasChanged();

            bool seenRunning = false;

            for (int i = 0; i < UNZIP_MAX_POLLS; i++)
            {
                await Task.Delay(UNZIP_POLL_MS);
                await IsZipTaskRunning();
                seenRunning |= _isZipTaskRunning;

                // Stops once the task has been seen running and is idle again, or after the second
                // poll if it never showed as running. In that case the wait is about 2 × 1500 =
                // 3000 ms.
                if (!_isZipTaskRunning && (seenRunning || i >= 1))
                {
                    break;
                }
            }

            // Forced off even when the 400-poll limit is reached while the server still reports
            // the task as running.
            _isZipTaskRunning = false;

            foreach (FolderNode parent in parents)
            {
                await LoadNodes(parent);
            }

            StateHasChanged();
        }

        /// <summary>
        /// The ??= fetches the policy once per page and caches it. A null result is requested again
        /// on the next call.
        /// </summary>
        private async Task LoadWebPolicy()
        {
            _webPolicy ??= await WebPoliciesController.GetWebPolicySettings(UserId);
        }

        /// <summary>
        /// Throws when the name is empty, has no extension, or has an extension not in the policy's
        /// EditableExtensions, compared ignoring case. Unlike IncludeInEditableExtensions, a
        /// missing policy or extension list lets the file through here.
        /// </summary>
        private void CheckFileExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            string fileExtension = Path.GetExtension(fileName);

            if (string.IsNullOrEmpty(fileExtension))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, LocalizationHelper.Localize<Index>(this, "FileHasNoExtension"), fileName));
            }

            if (_webPolicy?.FileManagerSettings.EditableExtensions?.Contains(fileExtension, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, LocalizationHelper.Localize<Index>(this, "FileExtensionNotSupported"), fileExtension));
            }
        }

        /// <summary>
        /// Names without a dot return false, for example "Makefile". ".htaccess" has a dot, and its
        /// whole name is the extension tested against the policy. A policy that has not loaded yet
        /// also gives false.
        /// </summary>
        private bool IncludeInEditableExtensions(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName) || !nodeName.Contains("."))
            {
                return false;
            }

            return _webPolicy?.FileManagerSettings.EditableExtensions?.Contains(Path.GetExtension(nodeName), StringComparison.OrdinalIgnoreCase) ?? false;
        }

        #endregion Methods
    }
}
