/*
 * Renders a horizontally scrollable breadcrumb of folders. The last entry in Folders is the
 * current folder, shown as a non-clickable span, and every earlier entry is a link. Clicking a
 * link reports its FolderId through OnFolderClick unless Disabled is set. After rendering, the
 * current folder element is scrolled into view through the injected CommonJS helper. This happens
 * only when the last folder id differs from the one last scrolled to, so rerenders of the same
 * path do not scroll again.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;

using global::TalleRex.Core.WebPortal.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using System.Collections.Generic;
using System.Threading.Tasks;

public class FoldersBreadcrumb : ComponentBase
{
    private const string FolderIconMarkup = "<i class=\"fal fa-folder\" aria-hidden=\"true\"></i>\r\n";

    [Parameter]
    public EventCallback<string> OnFolderClick { get; set; }

    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public List<(string FolderName, string FolderId)> Folders { get; set; } = [];

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Set by the element reference capture on the current folder's span, which is rendered only
    /// when Folders is not empty.
    /// </summary>
    private ElementReference _currentFolderElement;
    /// <summary>
    /// Id of the folder last scrolled into view, compared in OnAfterRenderAsync so the scroll is
    /// not repeated.
    /// </summary>
    private string? _lastVisibleFolderId;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "breadcrumb-scrollbox-fade");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "breadcrumb-scrollbox custom-scrollbar");
        builder.OpenElement(6, "ol");
        builder.AddAttribute(7, "class", "breadcrumb page-breadcrumb");

        // For an empty list this is a tuple of two nulls, but then the loop never runs, so it is
        // never compared.
        var currentFolder = Folders.Count > 0 ? Folders[^1] : default;

        foreach (var folder in Folders)
        {
            // Sequence numbers stay fixed inside the loop because they identify the source
            // position, not the item.
            builder.OpenElement(8, "li");
            builder.AddAttribute(9, "class", "breadcrumb-item");

            // Tuples compare by value, so an earlier entry with the same name and id as the last
            // one is also rendered as a current span rather than a link.
            if (folder == currentFolder)
            {
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "breadcrumb-current");
                builder.AddAttribute(12, "aria-current", "page");
                builder.AddElementReferenceCapture(13, element => _currentFolderElement = element);
                builder.AddMarkupContent(14, FolderIconMarkup);
                builder.AddContent(15, folder.FolderName);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(16, "a");
                // The href points to the current page and the default click is prevented. The
                // anchor stays focusable and looks like a link, while the folder change happens
                // only through HandleClick.
                builder.AddAttribute(17, "href", NavigationManager.Uri);
                builder.AddEventPreventDefaultAttribute(18, "onclick", true);
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleClick(folder.FolderId)));
                // When Disabled, the link gets the disabled class, aria-disabled and tabindex -1,
                // but the click handler is still attached. HandleClick does the actual blocking.
                builder.AddAttribute(20, "class", "breadcrumb-link " + (Disabled ? "disabled" : ""));
                builder.AddAttribute(21, "aria-disabled", Disabled ? "true" : "false");
                builder.AddAttribute(22, "tabindex", Disabled ? -1 : 0);
                builder.AddMarkupContent(23, FolderIconMarkup);
                builder.AddContent(24, folder.FolderName);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        var lastFolderId = Folders.Count > 0 ? Folders[^1].FolderId : null;

        // Returns on an empty list, a blank id, or the same id as the last scroll.
        if (string.IsNullOrWhiteSpace(lastFolderId) || lastFolderId == _lastVisibleFolderId)
            return;

        // Recorded before the interop call, so if the scroll fails it is not retried for the same
        // folder.
        _lastVisibleFolderId = lastFolderId;

        // Runs after render, when the reference to the current folder's span has been captured.
        await CommonJs.ScrollIntoView(_currentFolderElement, "nearest", "end");
    }

    private async Task HandleClick(string folderId)
    {
        if (!Disabled)
        {
            await OnFolderClick.InvokeAsync(folderId);
        }
    }
}
