/*
 * Renders a drag-and-drop file zone around an InputFile, checks each selection against MaxFiles
 * and MaxFileSize, and keeps the accepted files in Files for a parent to upload. On change,
 * AddFilesToQueue clears the previous selection and error, rejects the whole selection if either
 * limit is broken, then wraps the nonempty files in FileUpload objects and passes them to
 * OnFilesSelected. The parent can then update each item's State and call CallStateHasChanged so
 * that BuildFileList redraws the status icons. Nothing renders unless the access check in
 * OnInitializedAsync passed, and the InputFile reference that OpenFilePicker needs exists only
 * after the drop zone has rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FilesUpload;

/// <summary>
/// A component that allows uploading files.
/// </summary>
public class FilesUpload : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to the elements built below and written into the icon markup, so
    /// stylesheets that select on the same attribute match this hand-built render tree.
    /// </summary>
    private const string CssScope = "b-ctxvo60c07";

    /// <summary>
    /// Set by the reference capture in BuildDropZone, so it stays null until the drop zone first
    /// renders, and that never happens while unauthorized.
    /// </summary>
    private InputFile? _inputFile;
    /// <summary>
    /// Holds the access-check task so the check runs at most once; the constructor builds it.
    /// </summary>
    private readonly Lazy<Task<bool>> _authorizedFunc;

    [Inject] private IStringLocalizer<FilesUpload> Loc { get; set; } = default!;
    [Inject] private CommonJS CommonJs { get; set; } = default!;
    /// <summary>
    /// Extra CSS class for the drop zone: set while files are dragged over it, cleared on drag
    /// leave and at the start of each new selection.
    /// </summary>
    private string _zoneClass = "";
    /// <summary>
    /// Localized validation message, rendered only when it is not null or whitespace.
    /// </summary>
    private string _errorMessage = "";

    /// <summary>
    /// Gets or sets the maximum allowed number of files to be uploaded.
    /// </summary>
    [Parameter]
    public int MaxFiles { get; set; } = 20;

    /// <summary>
    /// Gets or sets the maximum allowed file upload size.
    /// </summary>
    [Parameter]
    public long MaxFileSize { get; set; } = 10485760; // 10 MB

    /// <summary>
    /// Gets or sets a value indicating if the component should hide itself while loading.
    /// </summary>
    [Parameter]
    public bool HideWhileLoading { get; set; } = true;

    /// <summary>
    /// Raised when file selection has changed.
    /// </summary>
    [Parameter]
    public EventCallback<IReadOnlyList<FileUpload>> OnFilesSelected { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the component is loading.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; }

    [Parameter]
    public AuthAccessType? Access { get; set; }

    /// <summary>
    /// False until OnInitializedAsync finishes its await, so any render before then produces
    /// nothing.
    /// </summary>
    private bool _isAuthorized;

    [CascadingParameter] public IAuthorizeControl? AuthorizeControl { get; set; }

    /// <summary>
    /// Gets the list of files.
    /// </summary>
    public List<FileUpload> Files { get; } = [];

    public FilesUpload()
    {
        // The lambda reads AuthorizeControl and Access only when first run in OnInitializedAsync,
        // after parameters have been set; if either is missing, access is granted.
        _authorizedFunc = new(() =>
        {
            if (AuthorizeControl is not null && Access is not null)
            {
                return AuthorizeControl.HasAccess(Access!.Value);
            }

            return Task.FromResult(true);
        });
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        _isAuthorized = await _authorizedFunc.Value;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Not loading gives an empty class; when loading, HideWhileLoading true gives "d-none"
    /// (hidden) and false gives "files-upload-disabled".
    /// </summary>
    private string GetLoadingClass() =>
        !IsLoading ? string.Empty : !HideWhileLoading ? "files-upload-disabled" : "d-none";

    /// <summary>
    /// Opens the file picker window.
    /// </summary>
    public async Task OpenFilePicker()
    {
        // Clicks the captured input element through CommonJS interop. Calling this before the drop
        // zone has rendered leaves _inputFile null and throws.
        await CommonJs.Click(_inputFile!.Element);
    }

    /// <summary>
    /// Clears the list of files.
    /// </summary>
    public void ClearFiles()
    {
        Files.Clear();
    }

    /// <summary>
    /// Calls the StateHasChanged method and adds a small delay to make the UI refresh.
    /// </summary>
    public async Task CallStateHasChanged()
    {
        // InvokeAsync runs StateHasChanged on the renderer's context, so callers outside the
        // component's own event handlers can use it; the short delay yields so the render can
        // happen before the caller continues.
        await InvokeAsync(StateHasChanged);
        await Task.Delay(10);
    }

    private void HandleDragOver(DragEventArgs e)
    {
        // Drag highlighting is skipped while loading, but drag leave still clears the class.
        if (IsLoading)
        {
            return;
        }

        _zoneClass = "file-drop-zone-dragging";
    }

    private void HandleDragLeave(DragEventArgs e)
    {
        _zoneClass = "";
    }

    private async Task AddFilesToQueue(InputFileChangeEventArgs e)
    {
        if (IsLoading)
        {
            return;
        }

        _zoneClass = "";
        _errorMessage = null!;
        // Clears the old queue and renders at once, so the previous list and error disappear
        // before the new selection is checked.
        Files.Clear();
        await InvokeAsync(StateHasChanged);
        await Task.Delay(10);

        // For example, with MaxFiles at 20, picking 25 files shows the message formatted with 20
        // and 25, leaves Files empty and does not raise OnFilesSelected.
        if (e.FileCount > MaxFiles)
        {
            _errorMessage = string.Format(Loc["TheMaximumNumberOfFilesExceeded"], MaxFiles, e.FileCount);
            return;
        }

        // The count is already within MaxFiles here; GetMultipleFiles throws if the selection
        // holds more than the given maximum.
        var files = e.GetMultipleFiles(MaxFiles);

        // One oversized file rejects the whole selection without raising the callback. With the
        // default 10485760-byte limit, picking 2 MB and 12 MB files shows the size error for the
        // 12 MB file and queues nothing.
        foreach (var file in files)
        {
            if (file.Size > MaxFileSize)
            {
                _errorMessage = string.Format(Loc["FileExceedsMaximumSize"], file.Name, FilePresentationHelper.FormatFileSize(MaxFileSize));
                Files.Clear();
                return;
            }
        }

        // Zero-byte files are dropped silently, so a 2 MB file plus an empty file queues one item.
        // The callback receives a read-only wrapper over Files itself, so later changes to Files
        // show through it.
        Files.AddRange(files.Where(file => file.Size > 0).Select(file => new FileUpload(file)));
        await OnFilesSelected.InvokeAsync(Files.AsReadOnly());
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Unauthorized users get no markup at all, not even the drop zone.
        if (!_isAuthorized)
        {
            return;
        }

        // A region gives each helper its own sequence-number space, so helpers can number frames
        // from 0 without clashing with the numbers used here.
        builder.OpenRegion(0);
        BuildDropZone(builder);
        builder.CloseRegion();

        if (!string.IsNullOrWhiteSpace(_errorMessage))
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "alert alert-danger");
            builder.AddAttribute(3, CssScope);
            builder.AddContent(4, _errorMessage);
            builder.CloseElement();
        }

        if (Files.Any())
        {
            builder.OpenRegion(5);
            BuildFileList(builder);
            builder.CloseRegion();
        }
    }

    private void BuildDropZone(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The panel class comes from GetLoadingClass, and aria-busy mirrors IsLoading.
        builder.AddAttribute(1, "class", "panel " + GetLoadingClass());
        builder.AddAttribute(2, "aria-busy", IsLoading ? "true" : "false");
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "file-drop-zone " + _zoneClass);
        builder.AddAttribute(6, CssScope);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "file-drop-zone-content");
        builder.AddAttribute(9, CssScope);
        builder.AddMarkupContent(10, $"<i class=\"brilalin-cloud-arrow file-drop-zone-icon\" {CssScope}></i> ");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "file-drop-zone-text");
        builder.AddAttribute(13, CssScope);
        builder.AddContent(14, Loc["DragAndDropFiles"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Apart from OnChange, these names are not InputFile's own parameters and are passed
        // through as attributes on the rendered input, which is how the drag handlers, disabled
        // state and multiple selection reach it.
        builder.OpenComponent<InputFile>(15);
        builder.AddComponentParameter(16, "disabled", IsLoading);
        builder.AddComponentParameter(17, "aria-disabled", IsLoading);
        builder.AddComponentParameter(18, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragOver));
        builder.AddComponentParameter(19, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
        builder.AddComponentParameter(20, nameof(InputFile.OnChange), EventCallback.Factory.Create<InputFileChangeEventArgs>(this, AddFilesToQueue));
        builder.AddComponentParameter(21, "multiple", true);
        builder.AddComponentParameter(22, "title", "");
        builder.AddComponentReferenceCapture(23, value => _inputFile = (InputFile)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildFileList(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "file-list");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "file-list-title");
        builder.AddAttribute(5, CssScope);
        builder.AddContent(6, Loc["UploadQueue"].Value);
        builder.CloseElement();

        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "w-100 owrap-anywhere");
        builder.AddAttribute(9, CssScope);

        builder.OpenElement(10, "thead");
        builder.AddAttribute(11, CssScope);
        builder.OpenElement(12, "tr");
        builder.AddAttribute(13, CssScope);
        AddHeaderCell(builder, 14, "col-status", Loc["Status"].Value);
        AddHeaderCell(builder, 15, "col-type", null);
        AddHeaderCell(builder, 16, "col-name", Loc["FileName"].Value);
        AddHeaderCell(builder, 17, "col-size text-end", Loc["Size"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "tbody");
        builder.AddAttribute(19, CssScope);
        // Every row reuses region sequence 20. The region keeps each row's inner numbers apart,
        // and with no key set, rows are matched by position when the list re-renders.
        foreach (var upload in Files)
        {
            builder.OpenRegion(20);
            BuildFileRow(builder, upload);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the cell in a region at the caller's sequence number so its inner frames can start at
    /// 0; null text leaves the cell empty, as in the type-icon column.
    /// </summary>
    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string cssClass, string? text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, CssScope);
        if (text is not null)
        {
            builder.AddContent(3, text);
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds one row: a status icon chosen from upload.State, a file-type icon chosen from the
    /// file name, then the name and the formatted size, each looked up through
    /// FilePresentationHelper.
    /// </summary>
    private static void BuildFileRow(RenderTreeBuilder builder, FileUpload upload)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, CssScope);

        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", "col-status " + FilePresentationHelper.GetFileUploadStateCssClass(upload.State));
        builder.AddAttribute(4, CssScope);
        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", FilePresentationHelper.GetFileUploadStateIconClass(upload.State));
        builder.AddAttribute(7, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "td");
        builder.AddAttribute(9, "class", "col-type");
        builder.AddAttribute(10, CssScope);
        builder.OpenElement(11, "i");
        builder.AddAttribute(12, "class", FilePresentationHelper.GetFileIconFaClass(upload.FileData.Name) + " file-type-icon");
        builder.AddAttribute(13, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "td");
        builder.AddAttribute(15, "class", "col-name");
        builder.AddAttribute(16, CssScope);
        builder.AddContent(17, upload.FileData.Name);
        builder.CloseElement();

        builder.OpenElement(18, "td");
        builder.AddAttribute(19, "class", "col-size text-end file-size");
        builder.AddAttribute(20, CssScope);
        builder.AddContent(21, FilePresentationHelper.FormatFileSize(upload.FileData.Size));
        builder.CloseElement();

        builder.CloseElement();
    }
}
