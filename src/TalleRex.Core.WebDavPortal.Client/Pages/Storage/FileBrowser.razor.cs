/*
 * Shows a browsable listing of remote storage folders at /storage and below, where the route's
 * catch-all segment is the current folder path. Loading, search, upload, create, rename and delete
 * all call the injected controller or the HTTP API and then reload through LoadFolder, which
 * resets selection and loading state. Rendering is done by hand with RenderTreeBuilder:
 * RenderContent picks toolbar, input panels, spinner, empty state, icon grid or table from the
 * component's fields. The sort, view type, selection and dialog fields are changed only by event
 * handlers and are read on the next render.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Storage;

/// <summary>
/// Both routes map to this component, so moving between /storage and any subfolder reuses the same
/// instance and only PathPart changes. OnParametersSetAsync has to reload on that change.
/// </summary>
[Authorize]
[Route("/storage")]
[Route("/storage/{**PathPart}")]
[Layout(typeof(PortalLayout))]
public class FileBrowser : ComponentBase
{
    /// <summary>
    /// Holds the path after /storage/ as given by the catch-all route, and is null or empty at the
    /// root. Empty means root everywhere in this class, and at the root upload and folder creation
    /// are refused.
    /// </summary>
    [Parameter] public string PathPart { get; set; }
    /// <summary>
    /// Last path that was loaded, compared in OnParametersSetAsync so that a re-render with the
    /// same PathPart does not fetch the folder again.
    /// </summary>
    private string _previousPath;

    /// <summary>
    /// Reads, searches and changes the folder tree. Uploads go through Http and downloads through
    /// the browser instead.
    /// </summary>
    [Inject] private IFileSystemController FileSystem { get; set; }
    [Inject] private HttpClient Http { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IJSRuntime Js { get; set; }

    // Data
    private FileItemDto[] _items;
    /// <summary>
    /// Items ticked in the table or icon grid. Every reload and every new search clears it, so it
    /// only ever holds items from the listing on screen.
    /// </summary>
    private List<FileItemDto> _selectedItems = [];
    /// <summary>
    /// While true, RenderContent shows only a spinner in place of the listing, and most action
    /// buttons are disabled.
    /// </summary>
    private bool _isLoading = false;
    private bool _isUploading = false;
    /// <summary>
    /// Name of the file being uploaded right now, shown in the progress banner. Set per file and
    /// cleared when the batch ends.
    /// </summary>
    private string _uploadFileName;

    // Breadcrumbs
    private List<BreadcrumbItem> _breadcrumbs = [];

    // Search
    private string _searchPattern;
    /// <summary>
    /// True only when _items holds search results rather than a plain folder listing. It shows the
    /// clear-search button and changes the empty-state text.
    /// </summary>
    private bool _isSearchActive = false;

    // Create Folder
    private bool _showCreateFolderDialog = false;
    /// <summary>
    /// Text bound to the create-folder input on each keystroke. Null when the panel is closed.
    /// </summary>
    private string _newFolderName;

    // Rename
    private bool _showRenameDialog = false;
    private string _renameNewName;
    /// <summary>
    /// Item that the rename panel works on, taken from the selection or from a row's rename button.
    /// </summary>
    private FileItemDto _renameTarget;

    // Sorting
    private string _sortColumn = "Name";
    /// <summary>
    /// Sort state used only at render time by GetSortedItems. _items itself keeps the server's
    /// order.
    /// </summary>
    private bool _sortDescending = false;

    // View Type
    private ViewType _viewType = ViewType.Table;

    // Select All
    private bool _allSelected = false;

    // File icon config (loaded from server)
    private FileIconConfigDto _fileIconConfig;

    // Permissions
    private FolderPermissionsDto _permissions;
    /// <summary>
    /// Permissions are null until the first GetPermissions call succeeds, so write actions stay
    /// hidden until then and also when that call fails.
    /// </summary>
    private bool CanWrite => _permissions?.CanWrite ?? false;

    /// <summary>
    /// Order matters here. The saved view type is read first so DetectMobileDevice can skip its
    /// guess when a preference exists. Breadcrumbs and _previousPath are set before loading, so the
    /// OnParametersSetAsync that follows sees an unchanged path and does not load the folder a
    /// second time.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Both view-type steps call JS interop and swallow its errors, so the page still loads
        // with the table view when interop is not available.
        await LoadViewTypePreference();
        await DetectMobileDevice();
        await LoadFileIcons();
        BuildBreadcrumbs();
        _previousPath = PathPart;
        await LoadFolder();
    }

    /// <summary>
    /// Blazor calls this after initialization and again whenever route parameters change, for
    /// example after a breadcrumb click or navigating into a folder. Only a real path change
    /// rebuilds the crumbs and reloads.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (_previousPath != PathPart)
        {
            _previousPath = PathPart;
            BuildBreadcrumbs();
            await LoadFolder();
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch. Example: "a/b c" gives {Name "a", Path "a"} and {Name "b
    /// c", Path "a/b%20c"}. The name is unescaped for display, and each part of the path is escaped
    /// so it can go back into a URL unchanged.
    /// </summary>
    private void BuildBreadcrumbs()
    {
        // Clearing first matters because the same list instance is reused across path changes.
        // Without it, crumbs from the previous folder would stay.
        _breadcrumbs.Clear();

        // At the root there are no crumbs. RenderBreadcrumbs draws the root link itself, apart
        // from this list.
        if (string.IsNullOrEmpty(PathPart))
            return;

        var parts = PathPart.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var currentPath = "";

        foreach (var part in parts)
        {
            var escapedPart = Uri.EscapeDataString(part);
            currentPath = string.IsNullOrEmpty(currentPath) ? escapedPart : $"{currentPath}/{escapedPart}";

            _breadcrumbs.Add(new BreadcrumbItem
            {
                Name = Uri.UnescapeDataString(part),
                Path = currentPath
            });
        }
    }

    /// <summary>
    /// A failure here only shows a toast and leaves _fileIconConfig null. The folder still loads
    /// afterwards.
    /// </summary>
    private async Task LoadFileIcons()
    {
        try
        {
            _fileIconConfig = await FileSystem.GetFileIcons();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
        }
    }

    /// <summary>
    /// Resets selection and search state before fetching, and renders once so the spinner shows
    /// during the awaits. The listing and the permissions are fetched one after the other for the
    /// same PathPart.
    /// </summary>
    private async Task LoadFolder()
    {
        _isLoading = true;
        _selectedItems.Clear();
        _allSelected = false;
        _isSearchActive = false;
        // Needed because this method is awaited from handlers and lifecycle methods that would
        // otherwise render only after the whole load finished.
        StateHasChanged();

        try
        {
            _items = await FileSystem.ListFolder(PathPart);
            // If ListFolder succeeds but this call throws, _items keeps the new listing while
            // _permissions keeps its previous value, and a toast is shown.
            _permissions = await FileSystem.GetPermissions(PathPart);
        }
        catch (UnauthorizedAccessException)
        {
            // A full reload (forceLoad) leaves the app for the login page. _items is not reset on
            // this path, so it keeps whatever it held before the call.
            Navigation.NavigateTo("/auth/login", forceLoad: true);
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            // Set to an empty array instead of null so RenderContent shows the empty state rather
            // than nothing at all.
            _items = [];
        }
        finally
        {
            // Runs on every outcome, so the spinner never stays on after a failed load.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Searches below the current folder. A blank or whitespace pattern falls back to ClearSearch,
    /// which reloads the normal listing.
    /// </summary>
    private async Task PerformSearch()
    {
        if (string.IsNullOrWhiteSpace(_searchPattern))
        {
            await ClearSearch();
            return;
        }

        _isLoading = true;
        _selectedItems.Clear();
        _allSelected = false;
        StateHasChanged();

        try
        {
            // Results replace _items, so sorting, selection, summary and the empty-state text all
            // work on the search results until the search is cleared.
            _items = await FileSystem.SearchFiles(_searchPattern, PathPart);
            _isSearchActive = true;
        }
        catch (Exception ex)
        {
            // On failure _items keeps the previous listing and _isSearchActive keeps its previous
            // value.
            await Js.ToastError(ex, null, 5000);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Clears the pattern so the bound input empties, then reloads the current folder.
    /// </summary>
    private async Task ClearSearch()
    {
        _searchPattern = null;
        _isSearchActive = false;
        await LoadFolder();
    }

    /// <summary>
    /// Bound to keyup on the search box. The input's oninput binder has already stored the typed
    /// text in _searchPattern by then. Code names the physical key, so both the main and the keypad
    /// Enter keys are checked.
    /// </summary>
    private async Task SearchKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await PerformSearch();
        }
    }

    /// <summary>
    /// Builds the route path for a folder and navigates inside the app. The route change then
    /// triggers OnParametersSetAsync, which does the actual load.
    /// </summary>
    private void NavigateToFolder(FileItemDto item)
    {
        if (!item.IsFolder)
            return;

        string newPath;

        if (string.IsNullOrEmpty(PathPart))
        {
            if (!string.IsNullOrEmpty(item.Href) && Uri.TryCreate(item.Href, UriKind.Absolute, out var uri))
            {
                // Uri.AbsolutePath returns the path in escaped form, so percent-escapes in the
                // Href go into the new URL as they are.
                newPath = uri.AbsolutePath.Trim('/');
            }
            else
            {
                newPath = item.Name;
            }
        }
        else
        {
            // Below the root each part of the current path and the name are escaped and joined. The
            // catch-all route parameter accepts the slashes between them.
            newPath = $"{string.Join('/', PathPart.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString))}/{Uri.EscapeDataString(item.Name)}";
        }

        Navigation.NavigateTo($"/storage/{newPath}", forceLoad: false, replace: false);
    }

    /// <summary>
    /// Takes a path that is already escaped, such as BreadcrumbItem.Path. An empty path goes to the
    /// plain /storage route, where PathPart is empty.
    /// </summary>
    private void NavigateToPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Navigation.NavigateTo("/storage", forceLoad: false, replace: false);
        }
        else
        {
            Navigation.NavigateTo($"/storage/{path}", forceLoad: false, replace: false);
        }
    }

    /// <summary>
    /// Office documents go to the in-app viewer in edit mode, and any other file is downloaded.
    /// Folders are ignored.
    /// </summary>
    private async Task OpenFile(FileItemDto item)
    {
        if (item.IsFolder)
            return;

        // GetExtension gives an empty string for names without a dot, and IsOfficeFile rejects
        // that, so such files are downloaded.
        var ext = System.IO.Path.GetExtension(item.Name)?.ToLowerInvariant();

        if (IsOfficeFile(ext))
        {
            // The folder path and file name are joined unescaped and then escaped once as a whole
            // query value. For example "docs/" and "a b.docx" give filePath=docs%2Fa%20b.docx.
            var filePath = string.IsNullOrEmpty(PathPart)
                ? item.Name
                : $"{PathPart.TrimEnd('/')}/{item.Name}";

            Navigation.NavigateTo($"/storage/office-viewer?filePath={Uri.EscapeDataString(filePath)}&mode=edit");
        }
        else
        {
            await DownloadFile(item);
        }
    }

    /// <summary>
    /// Opens the download endpoint in a new browser tab through window.open. The browser makes that
    /// request itself, not the injected HttpClient. The URL is relative, so it resolves against the
    /// page's base address.
    /// </summary>
    private async Task DownloadFile(FileItemDto item)
    {
        try
        {
            var path = string.IsNullOrEmpty(PathPart)
                ? item.Name
                : $"{PathPart.TrimEnd('/')}/{item.Name}";

            var downloadUrl = $"api/FileSystem/DownloadFile?pathPart={Uri.EscapeDataString(path)}";
            await Js.InvokeVoidAsync("open", downloadUrl, "_blank");
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
        }
    }

    /// <summary>
    /// Uploads each chosen file in its own POST to the current folder. One file failing shows its
    /// own toast and does not stop the rest. The folder is reloaded once at the end either way.
    /// </summary>
    private async Task OnFilesSelected(InputFileChangeEventArgs e)
    {
        // Upload is refused at the root, matching the disabled upload control in RenderToolbar.
        if (string.IsNullOrEmpty(PathPart))
            return;

        var maxAllowedSize = 500L * 1024 * 1024; // 500MB
        var anyFailed = false;

        IReadOnlyList<IBrowserFile> files;
        try
        {
            // GetMultipleFiles throws when more than 20 files were picked, and then the whole
            // selection is rejected with one toast and nothing is uploaded.
            files = e.GetMultipleFiles(20);
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            return;
        }

        // _isUploading is set again on each pass so the banner shows the current file's name.
        foreach (var file in files)
        {
            _isUploading = true;
            _uploadFileName = file.Name;
            StateHasChanged();

            try
            {
                using var content = new MultipartFormDataContent();
                // OpenReadStream throws once a file goes over maxAllowedSize. The catch below
                // handles that per file.
                await using var stream = file.OpenReadStream(maxAllowedSize);

                using var ms = new MemoryStream();
                // The whole file is read into memory before sending, so each upload needs about
                // its full size in browser memory while the request is built.
                await stream.CopyToAsync(ms);
                ms.Position = 0;

                var fileContent = new ByteArrayContent(ms.ToArray());
                // Browsers may report an empty or missing type for unknown files. Only null falls
                // back to application/octet-stream here.
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType ?? "application/octet-stream");
                // Each request carries one part in the "files" form field, named after the
                // original file name.
                content.Add(fileContent, "files", file.Name);

                var url = $"api/FileSystem/UploadFiles?pathPart={Uri.EscapeDataString(PathPart)}";
                var response = await Http.PostAsync(url, content);
                // Any non-success status becomes an exception, so the file counts as failed and
                // gets its own error toast.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                anyFailed = true;
                await Js.ToastError(ex, null, 5000);
            }
        }

        _isUploading = false;
        _uploadFileName = null;
        // The success toast shows only if every file in the batch uploaded. Partial success gives
        // just the per-file error toasts.
        if (!anyFailed)
            await Js.ToastSuccess(null, null, 5000);
        await LoadFolder();
    }

    /// <summary>
    /// Asks once for the whole selection with a localized message that takes the item count, then
    /// deletes all paths in one controller call.
    /// </summary>
    private async Task DeleteSelected()
    {
        if (_selectedItems.Count == 0)
            return;

        var confirmed = await Js.Confirm(
            string.Format(
                LocalizationHelper.Localize<FileBrowser>(this, "ConfirmDeleteItems"),
                _selectedItems.Count));

        if (!confirmed)
            return;

        _isLoading = true;
        StateHasChanged();

        try
        {
            // An item's Href is used as is when present. Otherwise the path is the current folder
            // joined with the item name, or the bare name at the root.
            var paths = _selectedItems.Select(item =>
            {
                if (!string.IsNullOrEmpty(item.Href))
                    return item.Href;
                return string.IsNullOrEmpty(PathPart) ? item.Name : $"{PathPart.TrimEnd('/')}/{item.Name}";
            }).ToArray();

            await FileSystem.DeleteFiles(paths);
            await Js.ToastSuccess(null, null, 5000);
            // LoadFolder clears the selection and resets _isLoading after a successful delete. The
            // catch below has to reset _isLoading itself.
            await LoadFolder();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            // On failure the selection is kept, so the user can try the same delete again.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same path rules and reload as DeleteSelected, but for one row, and the confirmation text
    /// shows the item's name instead of a count.
    /// </summary>
    private async Task DeleteSingle(FileItemDto item)
    {
        var confirmed = await Js.Confirm(
            string.Format(
                LocalizationHelper.Localize<FileBrowser>(this, "ConfirmDeleteItem"),
                item.Name));

        if (!confirmed)
            return;

        _isLoading = true;
        StateHasChanged();

        try
        {
            var path = !string.IsNullOrEmpty(item.Href)
                ? item.Href
                : string.IsNullOrEmpty(PathPart) ? item.Name : $"{PathPart.TrimEnd('/')}/{item.Name}";

            await FileSystem.DeleteFiles(new[] { path });
            await Js.ToastSuccess(null, null, 5000);
            await LoadFolder();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Opening one input panel closes the other, so at most one of create-folder and rename is on
    /// screen.
    /// </summary>
    private void ShowCreateFolderDialog()
    {
        _showCreateFolderDialog = true;
        _newFolderName = null;
        _showRenameDialog = false;
    }

    private void CancelCreateFolder()
    {
        _showCreateFolderDialog = false;
        _newFolderName = null;
    }

    /// <summary>
    /// Enter confirms and Escape cancels, matching the two buttons in the panel.
    /// </summary>
    private async Task CreateFolderKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await CreateFolder();
        }
        else if (e.Code == "Escape")
        {
            CancelCreateFolder();
        }
    }

    /// <summary>
    /// Creates the folder inside the current one. The button is disabled only for an empty name, so
    /// a whitespace-only name gets here and returns without doing anything. The root is rejected
    /// too.
    /// </summary>
    private async Task CreateFolder()
    {
        if (string.IsNullOrWhiteSpace(_newFolderName) || string.IsNullOrEmpty(PathPart))
            return;

        _isLoading = true;
        StateHasChanged();

        try
        {
            // A trailing slash on PathPart is dropped and the name is trimmed, so "docs/" with "
            // New " gives "docs/New".
            var folderPath = $"{PathPart.TrimEnd('/')}/{_newFolderName.Trim()}";
            await FileSystem.CreateItem(folderPath);

            // The panel closes only after the server call succeeds. On failure the typed name
            // stays for another try.
            _showCreateFolderDialog = false;
            _newFolderName = null;

            await Js.ToastSuccess(null, null, 5000);
            await LoadFolder();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Used by the toolbar button, which is disabled unless exactly one item is selected. The guard
    /// repeats that rule for other callers.
    /// </summary>
    private void ShowRenameDialog()
    {
        if (_selectedItems.Count != 1)
            return;

        StartRename(_selectedItems[0]);
    }

    /// <summary>
    /// Starts the rename panel with the current name filled in, and closes the create-folder panel.
    /// </summary>
    private void StartRename(FileItemDto item)
    {
        _renameTarget = item;
        _renameNewName = item.Name;
        _showRenameDialog = true;
        _showCreateFolderDialog = false;
    }

    private void CancelRename()
    {
        _showRenameDialog = false;
        _renameNewName = null;
        _renameTarget = null;
    }

    private async Task RenameKeyHandler(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            await RenameItem();
        }
        else if (e.Code == "Escape")
        {
            CancelRename();
        }
    }

    /// <summary>
    /// Resolves the target's path the same way the delete methods do, then sends the trimmed new
    /// name. A blank name or no target returns at once.
    /// </summary>
    private async Task RenameItem()
    {
        if (_renameTarget == null || string.IsNullOrWhiteSpace(_renameNewName))
            return;

        _isLoading = true;
        StateHasChanged();

        try
        {
            var path = !string.IsNullOrEmpty(_renameTarget.Href)
                ? _renameTarget.Href
                : string.IsNullOrEmpty(PathPart)
                    ? _renameTarget.Name
                    : $"{PathPart.TrimEnd('/')}/{_renameTarget.Name}";

            await FileSystem.RenameItem(path, _renameNewName.Trim());

            // Panel state is cleared only after success. On failure the panel stays open with the
            // typed name.
            _showRenameDialog = false;
            _renameNewName = null;
            _renameTarget = null;

            await Js.ToastSuccess(null, null, 5000);
            await LoadFolder();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, null, 5000);
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Handles the header checkbox. Its change value is a boolean, and null is treated as unticked.
    /// </summary>
    private void ToggleSelectAll(ChangeEventArgs e)
    {
        _allSelected = (bool)(e.Value ?? false);
        if (_allSelected && _items != null)
        {
            // Copies into a new list so that later toggles change the selection and never _items.
            _selectedItems = new List<FileItemDto>(_items);
        }
        else
        {
            _selectedItems.Clear();
        }
    }

    /// <summary>
    /// Flips one item in or out of the selection. Membership uses List.Contains, so it follows
    /// FileItemDto's equality.
    /// </summary>
    private void ToggleItemSelection(FileItemDto item)
    {
        if (_selectedItems.Contains(item))
        {
            _selectedItems.Remove(item);
        }
        else
        {
            _selectedItems.Add(item);
        }

        // Recomputes the header checkbox from counts, so ticking the last remaining item by hand
        // also ticks it. An empty listing never counts as all selected.
        _allSelected = _items != null && _selectedItems.Count == _items.Length && _items.Length > 0;
    }

    /// <summary>
    /// Clicking the active column flips the direction, and a new column always starts ascending.
    /// For example, Name ascending, click Name gives Name descending, then click Size gives Size
    /// ascending.
    /// </summary>
    private void SortBy(string column)
    {
        if (_sortColumn == column)
        {
            _sortDescending = !_sortDescending;
        }
        else
        {
            _sortColumn = column;
            _sortDescending = false;
        }
    }

    /// <summary>
    /// Sorts folders and files on their own and puts folders first in both directions. It runs on
    /// every render and does not change _items.
    /// </summary>
    private FileItemDto[] GetSortedItems()
    {
        if (_items == null)
            return [];

        var folders = _items.Where(i => i.IsFolder);
        var files = _items.Where(i => !i.IsFolder);

        folders = SortGroup(folders);
        files = SortGroup(files);

        return folders.Concat(files).ToArray();
    }

    /// <summary>
    /// Name sorting ignores case with an ordinal comparison. Any column value other than the three
    /// known ones keeps the server's order.
    /// </summary>
    private IEnumerable<FileItemDto> SortGroup(IEnumerable<FileItemDto> group)
    {
        return _sortColumn switch
        {
            "Name" => _sortDescending
                ? group.OrderByDescending(i => i.Name, StringComparer.OrdinalIgnoreCase)
                : group.OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase),
            "Size" => _sortDescending
                ? group.OrderByDescending(i => i.Size)
                : group.OrderBy(i => i.Size),
            "LastModified" => _sortDescending
                ? group.OrderByDescending(i => i.LastModified)
                : group.OrderBy(i => i.LastModified),
            _ => group
        };
    }

    /// <summary>
    /// Only the active column gets an arrow icon. Descending shows sort-down and ascending shows
    /// sort-up.
    /// </summary>
    private RenderFragment SortIndicator(string column) => builder =>
    {
        if (_sortColumn == column)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", _sortDescending ? "fal fa-sort-down ml-1" : "fal fa-sort-up ml-1");
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Guesses a mobile device from a user-agent pattern or a viewport width of 768 pixels or less.
    /// It only switches to big icons and never saves that choice, so the guess is made again on
    /// each load until the user picks a view.
    /// </summary>
    private async Task DetectMobileDevice()
    {
        // On mobile/tablet, default to icon view unless user has a saved preference
        try
        {
            var saved = await Js.InvokeAsync<string>("localStorage.getItem", "webdav_viewType");
            if (!string.IsNullOrEmpty(saved))
                return; // User has a saved preference, don't override

            var isMobile = await Js.InvokeAsync<bool>("eval",
                "/Android|webOS|iPhone|iPad|iPod|BlackBerry|IEMobile|Opera Mini/i.test(navigator.userAgent) || window.innerWidth <= 768");

            if (isMobile)
                _viewType = ViewType.BigIcons;
        }
        catch
        {
            // JS not available yet, ignore
        }
    }

    /// <summary>
    /// Enum.TryParse is case-sensitive by default and also accepts numeric strings. Any value that
    /// is not BigIcons renders as the table, because RenderContent only tests for BigIcons.
    /// </summary>
    private async Task LoadViewTypePreference()
    {
        try
        {
            var saved = await Js.InvokeAsync<string>("localStorage.getItem", "webdav_viewType");
            if (!string.IsNullOrEmpty(saved) && Enum.TryParse<ViewType>(saved, out var vt))
            {
                _viewType = vt;
            }
        }
        catch
        {
            // localStorage not available, ignore
        }
    }

    /// <summary>
    /// The field changes before the storage write, so the view switches even when localStorage
    /// fails. The enum name is stored, and LoadViewTypePreference parses it back.
    /// </summary>
    private async Task SetViewType(ViewType vt)
    {
        _viewType = vt;
        try
        {
            await Js.InvokeVoidAsync("localStorage.setItem", "webdav_viewType", vt.ToString());
        }
        catch
        {
            // ignore
        }
    }

    /// <summary>
    /// Items with a drive letter get a drive icon and all other folders a folder icon.
    /// </summary>
    private static string GetFolderIcon(FileItemDto item)
    {
        if (!string.IsNullOrEmpty(item.DriveLetter))
            return "fal fa-hdd";
        return "fal fa-folder";
    }

    /// <summary>
    /// Expects a lowercase extension with its leading dot, as OpenFile provides. Null matches no
    /// pattern and gives false.
    /// </summary>
    private static bool IsOfficeFile(string ext)
    {
        return ext is ".docx" or ".xlsx" or ".pptx" or ".vsdx" or ".doc" or ".xls" or ".ppt" or ".odt" or ".ods" or ".odp" or ".one";
    }

    private string Localize(string key) => LocalizationHelper.Localize<FileBrowser>(this, key);

    /// <summary>
    /// Wraps all page content in a padded full-width Card, with RenderContent passed as its
    /// ChildContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Padded", true);
        builder.AddComponentParameter(2, "Class", "w-100");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers must stay fixed for each source position. The regions give each helper its
    /// own numbering, so helpers can reuse small numbers without clashing with this method.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddAttribute(1, "class", "h1 mb-4");
        builder.AddContent(2, Localize("CloudStorage"));
        builder.CloseElement();

        builder.OpenRegion(3);
        RenderBreadcrumbs(builder);
        builder.CloseRegion();

        builder.OpenRegion(4);
        RenderToolbar(builder);
        builder.CloseRegion();

        if (_isUploading)
        {
            builder.OpenRegion(5);
            RenderUploadProgress(builder);
            builder.CloseRegion();
        }

        if (_showCreateFolderDialog)
        {
            builder.OpenRegion(6);
            RenderInputPanel(builder, "border-primary", "FolderName", "EnterFolderName",
                _newFolderName, value => _newFolderName = value, CreateFolderKeyHandler,
                "btn-primary", CreateFolder, "Create", CancelCreateFolder);
            builder.CloseRegion();
        }

        if (_showRenameDialog)
        {
            builder.OpenRegion(7);
            RenderInputPanel(builder, "border-warning", "NewName", "EnterNewName",
                _renameNewName, value => _renameNewName = value, RenameKeyHandler,
                "btn-warning", RenameItem, "Rename", CancelRename);
            builder.CloseRegion();
        }

        // Returning here hides the listing and the summary while anything is loading. The toolbar
        // and panels stay visible.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(8);
            builder.AddComponentParameter(9, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // _items is null only before the first listing arrives, or after an unauthorized load when
        // the page is leaving anyway.
        if (_items == null)
            return;

        // The summary is skipped for an empty listing, so RenderSummary always sees a non-empty
        // array.
        if (_items.Length == 0)
        {
            builder.OpenRegion(10);
            RenderEmptyState(builder);
            builder.CloseRegion();
            return;
        }

        if (_viewType == ViewType.BigIcons)
        {
            builder.OpenRegion(11);
            RenderIconView(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(12);
            RenderTableView(builder);
            builder.CloseRegion();
        }

        builder.OpenRegion(13);
        RenderSummary(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the root item and then one item per BreadcrumbItem. The current folder is plain text
    /// and every ancestor is a link.
    /// </summary>
    private void RenderBreadcrumbs(RenderTreeBuilder builder)
    {
        var atRoot = string.IsNullOrEmpty(PathPart);

        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "aria-label", "breadcrumb");
        builder.AddAttribute(2, "class", "mb-3");
        builder.OpenElement(3, "ol");
        builder.AddAttribute(4, "class", "breadcrumb");

        builder.OpenElement(5, "li");
        builder.AddAttribute(6, "class", "breadcrumb-item " + (atRoot ? "active" : ""));
        if (atRoot)
        {
            builder.OpenElement(7, "span");
            builder.AddMarkupContent(8, "<i class=\"fal fa-home\"></i> ");
            builder.AddContent(9, Localize("Root"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(10, "a");
            builder.AddAttribute(11, "href", "/storage");
            // The link keeps a real href so it can be copied or opened in a new tab, while
            // preventDefault stops the browser from following it and the click goes through
            // NavigationManager instead.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPath(string.Empty)));
            builder.AddEventPreventDefaultAttribute(13, "onclick", true);
            builder.AddMarkupContent(14, "<i class=\"fal fa-home\"></i> ");
            builder.AddContent(15, Localize("Root"));
            builder.CloseElement();
        }
        builder.CloseElement();

        if (_breadcrumbs != null)
        {
            var lastCrumb = _breadcrumbs.LastOrDefault();

            foreach (var crumb in _breadcrumbs)
            {
                // Compared by reference with the list's last entry, so only the final crumb
                // becomes the inactive label even if two crumbs have the same name.
                var isLast = ReferenceEquals(crumb, lastCrumb);

                builder.OpenElement(16, "li");
                builder.AddAttribute(17, "class", "breadcrumb-item " + (isLast ? "active" : ""));
                if (isLast)
                {
                    builder.OpenElement(18, "span");
                    builder.AddContent(19, crumb.Name);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(20, "a");
                    builder.AddAttribute(21, "href", "/storage/" + crumb.Path);
                    // The foreach variable is a new variable on each pass in C#, so each lambda
                    // captures its own crumb.
                    builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPath(crumb.Path)));
                    builder.AddEventPreventDefaultAttribute(23, "onclick", true);
                    builder.AddContent(24, crumb.Name);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lays out search, the view switcher and, with write permission only, the write actions.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-wrap align-items-center gap-2 mb-3");

        // Search box
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "input-group");
        builder.AddAttribute(4, "style", "max-width: 300px;");
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", "text");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "placeholder", Localize("SearchFiles"));
        builder.AddAttribute(9, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, SearchKeyHandler));
        // Together with the binder and SetUpdatesAttributeName, this does what @bind with the
        // oninput event does: each keystroke updates _searchPattern, and renders keep the input's
        // value.
        builder.AddAttribute(10, "value", BindConverter.FormatValue(_searchPattern));
        builder.AddAttribute(11, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _searchPattern = value, _searchPattern));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "input-group-append");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "class", "btn btn-outline-secondary");
        builder.AddAttribute(16, "type", "button");
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PerformSearch));
        builder.AddAttribute(18, "disabled", _isLoading);
        builder.AddAttribute(19, "title", Localize("Search"));
        builder.AddMarkupContent(20, "<i class=\"fal fa-search\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (_isSearchActive)
        {
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
            builder.AddAttribute(24, "title", Localize("ClearSearch"));
            builder.AddMarkupContent(25, "<i class=\"fal fa-times\"></i> ");
            builder.AddContent(26, Localize("ClearSearch"));
            builder.CloseElement();
        }

        // View switcher
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "btn-group btn-group-sm");
        builder.AddAttribute(29, "role", "group");
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "class", "btn " + (_viewType == ViewType.Table ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetViewType(ViewType.Table)));
        builder.AddAttribute(33, "title", Localize("TableView"));
        builder.AddMarkupContent(34, "<i class=\"fal fa-list\"></i>");
        builder.CloseElement();
        builder.OpenElement(35, "button");
        builder.AddAttribute(36, "class", "btn " + (_viewType == ViewType.BigIcons ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetViewType(ViewType.BigIcons)));
        builder.AddAttribute(38, "title", Localize("IconView"));
        builder.AddMarkupContent(39, "<i class=\"fal fa-th-large\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        // Write actions
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "ml-auto d-flex flex-wrap gap-2");
        if (CanWrite)
        {
            // Upload is blocked at the root and while loading, the same rule OnFilesSelected
            // applies.
            var uploadDisabled = string.IsNullOrEmpty(PathPart) || _isLoading;

            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "class", "btn btn-outline-primary btn-sm");
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowCreateFolderDialog));
            builder.AddAttribute(45, "disabled", _isLoading || string.IsNullOrEmpty(PathPart));
            builder.AddAttribute(46, "title", Localize("NewFolder"));
            builder.AddMarkupContent(47, "<i class=\"fal fa-folder-plus\"></i> ");
            builder.AddContent(48, Localize("NewFolder"));
            builder.CloseElement();

            // The hidden InputFile sits inside the label, so a click on the label opens the file
            // picker. The "disabled" class only changes the label's look, and the InputFile's own
            // disabled attribute stops the picker.
            builder.OpenElement(49, "label");
            builder.AddAttribute(50, "class", "btn btn-outline-primary btn-sm mb-0 " + (uploadDisabled ? "disabled" : ""));
            builder.AddAttribute(51, "title", Localize("Upload"));
            builder.AddAttribute(52, "style", "cursor: pointer;");
            builder.AddMarkupContent(53, "<i class=\"fal fa-upload\"></i> ");
            builder.AddContent(54, Localize("Upload"));
            builder.OpenComponent<InputFile>(55);
            builder.AddComponentParameter(56, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFilesSelected));
            builder.AddComponentParameter(57, "multiple", true);
            builder.AddComponentParameter(58, "style", "display: none;");
            builder.AddComponentParameter(59, "disabled", uploadDisabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(60, "button");
            builder.AddAttribute(61, "class", "btn btn-outline-warning btn-sm");
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowRenameDialog));
            // Needs exactly one selected item, the same check ShowRenameDialog makes.
            builder.AddAttribute(63, "disabled", _isLoading || _selectedItems.Count != 1);
            builder.AddAttribute(64, "title", Localize("Rename"));
            builder.AddMarkupContent(65, "<i class=\"fal fa-pencil\"></i> ");
            builder.AddContent(66, Localize("Rename"));
            builder.CloseElement();

            builder.OpenElement(67, "button");
            builder.AddAttribute(68, "class", "btn btn-outline-danger btn-sm");
            builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteSelected));
            builder.AddAttribute(70, "disabled", _isLoading || _selectedItems.Count == 0);
            builder.AddAttribute(71, "title", Localize("Delete"));
            builder.AddMarkupContent(72, "<i class=\"fal fa-trash\"></i> ");
            builder.AddContent(73, Localize("Delete"));
            builder.AddContent(74, " ");
            // Adds the selection count, for example "(3)", only when something is selected.
            builder.AddContent(75, _selectedItems.Count > 0 ? $"({_selectedItems.Count})" : "");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Banner shown during an upload batch with the name of the file being sent.
    /// </summary>
    private void RenderUploadProgress(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "alert alert-info d-flex align-items-center mb-3");
        builder.OpenComponent<Spinner>(2);
        builder.AddComponentParameter(3, "Class", "mr-2");
        builder.CloseComponent();
        builder.OpenElement(4, "span");
        builder.AddContent(5, Localize("Uploading"));
        builder.AddContent(6, " ");
        builder.AddContent(7, _uploadFileName);
        builder.AddContent(8, "...");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the input panel used for both create-folder and rename. The caller passes the value,
    /// its setter and the handlers. Each call sits in its own region in RenderContent, so both can
    /// use the same sequence numbers.
    /// </summary>
    private void RenderInputPanel(
        RenderTreeBuilder builder,
        string borderClass,
        string labelKey,
        string placeholderKey,
        string value,
        Action<string> setValue,
        Func<KeyboardEventArgs, Task> onKeyUp,
        string confirmButtonClass,
        Func<Task> onConfirm,
        string confirmKey,
        Action onCancel)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"card p-3 mb-3 {borderClass}");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center gap-2");

        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "mb-0 font-weight-bold");
        builder.AddContent(6, Localize(labelKey));
        builder.AddContent(7, ":");
        builder.CloseElement();

        builder.OpenElement(8, "input");
        builder.AddAttribute(9, "type", "text");
        builder.AddAttribute(10, "class", "form-control");
        builder.AddAttribute(11, "style", "max-width: 300px;");
        builder.AddAttribute(12, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, onKeyUp));
        builder.AddAttribute(13, "placeholder", Localize(placeholderKey));
        builder.AddAttribute(14, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(15, "oninput", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "class", $"btn {confirmButtonClass} btn-sm");
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onConfirm));
        // Only empty text disables confirm. Whitespace-only input enables it, and CreateFolder and
        // RenameItem ignore that input.
        builder.AddAttribute(19, "disabled", string.IsNullOrEmpty(value));
        builder.AddMarkupContent(20, "<i class=\"fal fa-check\"></i> ");
        builder.AddContent(21, Localize(confirmKey));
        builder.CloseElement();

        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "class", "btn btn-secondary btn-sm");
        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCancel));
        builder.AddMarkupContent(25, "<i class=\"fal fa-times\"></i> ");
        builder.AddContent(26, Localize("Cancel"));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The text depends on whether the empty array came from a search or from a folder listing.
    /// </summary>
    private void RenderEmptyState(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center text-muted py-5");
        builder.AddMarkupContent(2, "<i class=\"fal fa-folder-open fa-3x mb-3 d-block\"></i>");
        builder.OpenElement(3, "span");
        builder.AddContent(4, Localize(_isSearchActive ? "NoSearchResults" : "EmptyFolder"));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Responsive grid of cards in sorted order. Clicking a card toggles its selection, and
    /// double-clicking opens it.
    /// </summary>
    private void RenderIconView(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        foreach (var item in GetSortedItems())
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-xl-2 col-lg-3 col-md-4 col-sm-6 col-12 mb-3");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card h-100 text-center p-2 " + (_selectedItems.Contains(item) ? "border-primary" : ""));
            builder.AddAttribute(6, "style", "cursor: pointer; border-radius: 8px;");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleItemSelection(item)));
            // The browser sends two click events before dblclick, so a double-click toggles the
            // selection twice before the item opens.
            builder.AddAttribute(8, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
            {
                if (item.IsFolder)
                    NavigateToFolder(item);
                else
                    await OpenFile(item);
            }));

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body p-2");

            builder.OpenElement(11, "i");
            if (item.IsFolder)
            {
                builder.AddAttribute(12, "class", GetFolderIcon(item) + " fa-3x mb-2");
                builder.AddAttribute(13, "style", "color: #f5a623;");
            }
            else
            {
                builder.AddAttribute(14, "class", FilePresentationHelper.GetFileIconFalClass(item.Name) + " fa-3x mb-2");
            }
            builder.CloseElement();

            builder.OpenElement(15, "p");
            builder.AddAttribute(16, "class", "card-text text-truncate small mb-0 font-weight-bold");
            builder.AddAttribute(17, "title", item.Name);
            builder.AddContent(18, item.Name);
            builder.CloseElement();

            // Size is shown only for files with a positive size. Folders and zero-byte files show
            // just the name.
            if (!item.IsFolder && item.Size > 0)
            {
                builder.OpenElement(19, "p");
                builder.AddAttribute(20, "class", "card-text text-muted small mb-0");
                builder.AddContent(21, FilePresentationHelper.FormatFileSize(item.Size));
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(item.DriveLetter))
            {
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "badge badge-secondary mt-1");
                builder.AddContent(24, item.DriveLetter);
                builder.AddContent(25, ":");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Table with a select-all header, three sortable columns and an actions column. Each row is
    /// rendered in its own region so its sequence numbers start again per item.
    /// </summary>
    private void RenderTableView(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "table-responsive");
        builder.OpenElement(2, "table");
        builder.AddAttribute(3, "class", "table table-bordered table-hover table-striped w-100");

        builder.OpenElement(4, "thead");
        builder.OpenElement(5, "tr");

        builder.OpenElement(6, "th");
        builder.AddAttribute(7, "class", "text-center");
        builder.AddAttribute(8, "style", "width: 40px;");
        builder.OpenElement(9, "input");
        builder.AddAttribute(10, "type", "checkbox");
        // Reflects _allSelected, which the toggle methods keep in line with the row selection.
        builder.AddAttribute(11, "checked", _allSelected);
        builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ToggleSelectAll));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenRegion(13);
        RenderSortableHeader(builder, "Name", null, "<i class=\"fal fa-file mr-1\"></i> ");
        builder.CloseRegion();

        builder.OpenRegion(14);
        RenderSortableHeader(builder, "Size", "width: 120px;", null);
        builder.CloseRegion();

        builder.OpenRegion(15);
        RenderSortableHeader(builder, "LastModified", "width: 180px;", null);
        builder.CloseRegion();

        builder.OpenElement(16, "th");
        builder.AddAttribute(17, "style", "width: 100px;");
        builder.AddContent(18, Localize("Actions"));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "tbody");
        foreach (var item in GetSortedItems())
        {
            builder.OpenRegion(20);
            RenderTableRow(builder, item);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The column string is both the sort key passed to SortBy and the localization key for the
    /// header text. It has to match one of the cases in SortGroup, or clicking the header does not
    /// change the order.
    /// </summary>
    private void RenderSortableHeader(RenderTreeBuilder builder, string column, string style, string iconMarkup)
    {
        builder.OpenElement(0, "th");
        builder.AddAttribute(1, "class", "sorting");
        if (style != null)
            builder.AddAttribute(2, "style", style);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortBy(column)));
        if (iconMarkup != null)
            builder.AddMarkupContent(4, iconMarkup);
        builder.AddContent(5, Localize(column));
        builder.AddContent(6, SortIndicator(column));
        builder.CloseElement();
    }

    /// <summary>
    /// One row holds the checkbox, a name link that navigates into a folder or opens a file, size,
    /// modification time and per-item actions.
    /// </summary>
    private void RenderTableRow(RenderTreeBuilder builder, FileItemDto item)
    {
        var isSelected = _selectedItems.Contains(item);

        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", isSelected ? "table-active" : "");

        // Selection
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", "text-center align-middle");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "checked", isSelected);
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => ToggleItemSelection(item)));
        builder.CloseElement();
        builder.CloseElement();

        // Name
        builder.OpenElement(8, "td");
        builder.AddAttribute(9, "class", "align-middle");
        builder.OpenElement(10, "a");
        // The anchor's href does nothing, so only the click handler below acts on a click.
        builder.AddAttribute(11, "href", "javascript:void(0)");
        if (item.IsFolder)
        {
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToFolder(item)));
            builder.AddAttribute(13, "class", "d-flex align-items-center text-decoration-none");
            builder.OpenElement(14, "i");
            builder.AddAttribute(15, "class", GetFolderIcon(item) + " fa-lg mr-2");
            builder.AddAttribute(16, "style", "color: #f5a623; min-width: 20px;");
            builder.CloseElement();
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "font-weight-bold");
            builder.AddContent(19, item.Name);
            builder.CloseElement();
            if (!string.IsNullOrEmpty(item.DriveLetter))
            {
                builder.OpenElement(20, "span");
                builder.AddAttribute(21, "class", "badge badge-secondary ml-2");
                builder.AddContent(22, item.DriveLetter);
                builder.AddContent(23, ":");
                builder.CloseElement();
            }
        }
        else
        {
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenFile(item)));
            builder.AddAttribute(25, "class", "d-flex align-items-center text-decoration-none");
            builder.OpenElement(26, "i");
            builder.AddAttribute(27, "class", FilePresentationHelper.GetFileIconFalClass(item.Name) + " fa-lg mr-2");
            builder.AddAttribute(28, "style", "min-width: 20px;");
            builder.CloseElement();
            builder.OpenElement(29, "span");
            builder.AddContent(30, item.Name);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Size
        builder.OpenElement(31, "td");
        builder.AddAttribute(32, "class", "align-middle text-right");
        // Folders have no size, so a muted dash is shown in its place.
        if (!item.IsFolder)
            builder.AddContent(33, FilePresentationHelper.FormatFileSize(item.Size));
        else
            builder.AddMarkupContent(34, "<span class=\"text-muted\">&mdash;</span>");
        builder.CloseElement();

        // Last modified
        builder.OpenElement(35, "td");
        builder.AddAttribute(36, "class", "align-middle");
        // DateTime.MinValue counts as no timestamp and shows a dash. Other values are formatted as
        // is, with no time zone conversion.
        if (item.LastModified > DateTime.MinValue)
            builder.AddContent(37, item.LastModified.ToString("yyyy-MM-dd HH:mm"));
        else
            builder.AddMarkupContent(38, "<span class=\"text-muted\">&mdash;</span>");
        builder.CloseElement();

        // Actions
        builder.OpenElement(39, "td");
        builder.AddAttribute(40, "class", "align-middle text-center");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "d-flex justify-content-center gap-1");
        // Only files can be downloaded. Rename and delete depend on write permission and are
        // offered for folders too.
        if (!item.IsFolder)
        {
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "class", "btn btn-outline-primary btn-xs");
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadFile(item)));
            builder.AddAttribute(46, "title", Localize("Download"));
            builder.AddAttribute(47, "disabled", _isLoading);
            builder.AddMarkupContent(48, "<i class=\"fal fa-download\"></i>");
            builder.CloseElement();
        }
        if (CanWrite)
        {
            builder.OpenElement(49, "button");
            builder.AddAttribute(50, "class", "btn btn-outline-warning btn-xs");
            builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StartRename(item)));
            builder.AddAttribute(52, "title", Localize("Rename"));
            builder.AddAttribute(53, "disabled", _isLoading);
            builder.AddMarkupContent(54, "<i class=\"fal fa-pencil\"></i>");
            builder.CloseElement();

            builder.OpenElement(55, "button");
            builder.AddAttribute(56, "class", "btn btn-outline-danger btn-xs");
            builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(item)));
            builder.AddAttribute(58, "title", Localize("Delete"));
            builder.AddAttribute(59, "disabled", _isLoading);
            builder.AddMarkupContent(60, "<i class=\"fal fa-trash\"></i>");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Counts folders and files in the listing or search results on screen. The total size appears
    /// only when there is at least one file, for example "2 Folders, 3 Files — Total size: …".
    /// </summary>
    private void RenderSummary(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-muted small mt-2");
        builder.AddContent(2, _items.Count(i => i.IsFolder));
        builder.AddContent(3, " ");
        builder.AddContent(4, Localize("Folders"));
        builder.AddContent(5, ", ");
        builder.AddContent(6, _items.Count(i => !i.IsFolder));
        builder.AddContent(7, " ");
        builder.AddContent(8, Localize("Files"));

        if (_items.Any(i => !i.IsFolder))
        {
            // Adds up Size over files only, so whatever Size folders carry is left out.
            var totalSize = _items.Where(i => !i.IsFolder).Sum(i => i.Size);

            builder.OpenElement(9, "span");
            builder.AddContent(10, " — ");
            builder.AddContent(11, Localize("TotalSize"));
            builder.AddContent(12, ": ");
            builder.AddContent(13, FilePresentationHelper.FormatFileSize(totalSize));
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Table is the first member and the field's default. The numeric value 1 parses as BigIcons
    /// from storage.
    /// </summary>
    public enum ViewType { Table, BigIcons }

    /// <summary>
    /// Path is already escaped and ready for a URL, and Name is the unescaped text shown to the
    /// user.
    /// </summary>
    public class BreadcrumbItem
    {
        public string Name { get; set; } = "";
        public string Path { get; set; } = "";
    }
}
