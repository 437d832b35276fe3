/*
 * Shows a user's photo albums as a paged grid of cards, fetched through the gallery controller for
 * the given user and optional linked item. When the parameters change, the full album list is
 * reloaded once; paging then happens in memory by slicing that list, and the pager only changes
 * the page index. Clicking a card passes the album to the parent only when it has read-write
 * access. Albums with no access get an overlay that sends an access request and then marks the
 * album locally. A modal adds albums and, on success, either reloads the list or opens the new
 * album directly when the gallery is tied to a linked item.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq;
using System.Threading.Tasks;
using System;
#nullable enable


namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components
{
    public class AlbumsPaged : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Used both to slice the in-memory album list and as the pager's page size, so the two
        /// stay consistent.
        /// </summary>
        private const int PageSize = 15;
        /// <summary>
        /// Scope attribute added to every rendered element; the same text is repeated inside the
        /// raw markup strings, so changing it here alone leaves those elements without it.
        /// </summary>
        private const string CssScope = "b-xe04mgi3pl";

        /// <summary>
        /// Zero-based page index, set only by the pager callback; Refresh does not reset it.
        /// </summary>
        private int _pageIndex = 0;
        private int _recordCount = 0;
        private bool _isLoading = true;

        [Inject] private CommonJS js { get; set; } = null!;
        [Inject] private IDocGalleryController docGallery { get; set; } = null!;

        [Parameter] public int UserId { get; set; }
        [Parameter] public EventCallback<DocGalleryAlbum> AlbumClick { get; set; }
        [Parameter] public EventCallback<bool> OnLoading { get; set; }
        [Parameter] public DocTagType? LinkedItemType { get; set; }
        [Parameter] public int? LinkedItemId { get; set; }
        [Parameter] public bool? ShowPhotoCount { get; set; }

        /// <summary>
        /// Null until the first Refresh finishes; while null, only the message box renders, so the
        /// add button, pager and AlbumModal do not exist yet.
        /// </summary>
        private DocGalleryAlbum[]? _albums = null;
        /// <summary>
        /// Captured from the AlbumModal rendered at the end of the tree; it is assigned only after
        /// the first render with a non-null album list, which is also when the add button that uses
        /// it first appears.
        /// </summary>
        private AlbumModal _albumModal = null!;

        private MessageBox? _messageBox;

        /// <summary>
        /// Snapshot of the parameters used for the last load, compared in OnParametersSetAsync so a
        /// parent re-render with unchanged values does not refetch.
        /// </summary>
        private int _lastUserId;
        private DocTagType? _lastLinkedItemType;
        private int? _lastLinkedItemId;
        private bool? _lastShowPhotoCount;
        /// <summary>
        /// False until the first load starts, forcing the first OnParametersSetAsync call to load
        /// even if the default snapshot happens to match the parameters.
        /// </summary>
        private bool _hasLoaded;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The message box renders before the null check, so its reference is captured even
            // while albums are still loading.
            builder.OpenComponent<MessageBox>(0);
            builder.AddComponentParameter(1, "Class", "mb-2");
            builder.AddComponentReferenceCapture(2, value => _messageBox = (MessageBox)value);
            builder.CloseComponent();

            if (_albums == null)
                return;

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "gallery-container");
            builder.AddAttribute(5, CssScope);

            // The add button appears only for unlinked galleries or customer-linked ones, and it
            // is given Write as its Access value.
            if (LinkedItemType == null || LinkedItemType == DocTagType.Customer)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "gallery-actions");
                builder.AddAttribute(8, CssScope);
                builder.OpenComponent<Button>(9);
                builder.AddComponentParameter(10, "Class", "btn-add-album");
                builder.AddComponentParameter(11, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(12, "Type", ButtonType.Button);
                builder.AddComponentParameter(13, "IconClass", "brilalin-plus");
                builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, OnAddClick));
                builder.AddComponentParameter(15, "Access", (AuthAccessType?)AuthAccessType.Write);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(17, LocalizationHelper.Localize<AlbumsPaged>(this, "AddAlbum"))));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // An empty list shows the empty state instead of the grid, but the pager below is
            // still rendered, with a record count of zero.
            if (_albums.Length == 0)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "gallery-empty-state");
                builder.AddAttribute(20, "role", "status");
                builder.AddAttribute(21, CssScope);
                builder.AddMarkupContent(22, "<img src=\"img/ufo-empty-state.svg\" alt class=\"gallery-empty-state-image\" b-xe04mgi3pl>");
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "gallery-empty-state-text");
                builder.AddAttribute(25, CssScope);
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "gallery-empty-state-title");
                builder.AddAttribute(28, CssScope);
                builder.AddContent(29, LocalizationHelper.Localize<AlbumsPaged>(this, "NoAlbumsFound"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "album-grid");
                builder.AddAttribute(32, CssScope);

                // Only the current page is rendered: with 40 albums and page index 2,
                // Skip(30).Take(15) yields the last 10 albums.
                foreach (var album in _albums.Skip(_pageIndex * PageSize).Take(PageSize))
                {
                    // An album without an external path gets a placeholder icon and the
                    // album-empty class instead of an img.
                    var hasCover = !string.IsNullOrEmpty(album.ExternalPath);

                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "album-card");
                    builder.AddAttribute(35, "tabindex", "0");
                    builder.AddAttribute(36, "role", "button");
                    builder.AddAttribute(37, "aria-label", album.Name);
                    // Each card captures its own album in the lambda; clicks and Enter or Space
                    // key presses both go through OnAlbumClick, which applies the access check.
                    builder.AddAttribute(38, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAlbumClick(album)));
                    builder.AddAttribute(39, "onkeydown",
                        EventCallback.Factory.Create<KeyboardEventArgs>(this, e => OnAlbumKeyDown(e, album)));
                    builder.AddAttribute(40, CssScope);

                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "album-photo-container " + (hasCover ? "" : "album-empty"));
                    builder.AddAttribute(43, CssScope);

                    if (hasCover)
                    {
                        builder.OpenElement(44, "img");
                        builder.AddAttribute(45, "class", "album-photo");
                        builder.AddAttribute(46, "src", album.ExternalPath);
                        builder.AddAttribute(47, "alt", album.Name);
                        builder.AddAttribute(48, CssScope);
                        builder.CloseElement();
                        builder.AddMarkupContent(49, "<div class=\"album-photo-shader\" b-xe04mgi3pl></div>");
                    }
                    else
                    {
                        builder.AddMarkupContent(50, "<div class=\"album-photo-placeholder\" b-xe04mgi3pl><i class=\"brilalin-photo\" b-xe04mgi3pl></i></div>");
                    }

                    // Albums with no access get an overlay whose click does not propagate, so
                    // pressing the request button does not also fire the card's onclick handler.
                    if (album.Access == DocRowAccessType.None)
                    {
                        builder.OpenElement(51, "div");
                        builder.AddAttribute(52, "class", "album-request-access-overlay");
                        builder.AddEventStopPropagationAttribute(53, "onclick", true);
                        builder.AddAttribute(54, CssScope);
                        builder.OpenComponent<Button>(55);
                        builder.AddComponentParameter(56, "Style", ButtonStyle.Primary);
                        builder.AddComponentParameter(57, "Type", ButtonType.Button);
                        builder.AddComponentParameter(58, "Class", "btn-request-access");
                        builder.AddComponentParameter(59, "IconClass", "brilalin-lock");
                        builder.AddComponentParameter(60, "OnClick",
                            EventCallback.Factory.Create(this, () => RequestAccess(album.Id)));
                        builder.AddAttribute(61, "ChildContent", (RenderFragment)(content =>
                            content.AddContent(62, LocalizationHelper.Localize<AlbumsPaged>(this, "RequestAccess"))));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.OpenElement(63, "div");
                    builder.AddAttribute(64, "class", "album-photos-badge");
                    builder.AddAttribute(65, CssScope);
                    // The photo count badge is rendered for every album; the localized format
                    // string receives the album's Photos value as its only argument.
                    builder.AddContent(66, string.Format(LocalizationHelper.Localize<AlbumsPaged>(this, "PhotosCountFormat"), album.Photos));
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(68, "span");
                    builder.AddAttribute(69, "class", "album-name");
                    builder.AddAttribute(70, CssScope);
                    builder.AddContent(71, album.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // The pager sits inside the gallery container and receives the total album count
            // rather than a page count; it reports page changes back through OnPageIndexChanged.
            builder.OpenComponent<Pager>(72);
            builder.AddComponentParameter(73, "PageSize", PageSize);
            builder.AddComponentParameter(74, "RecordsCount", _recordCount);
            builder.AddComponentParameter(75, "PageIndex", _pageIndex);
            builder.AddComponentParameter(76, "PageIndexChanged", EventCallback.Factory.Create<int>(this, OnPageIndexChanged));
            builder.CloseComponent();
            builder.CloseElement();

            // The modal is rendered outside the container and receives the same user and linked
            // item parameters as this component.
            builder.OpenComponent<AlbumModal>(78);
            builder.AddComponentParameter(79, "UserId", UserId);
            builder.AddComponentParameter(80, "LinkedItemType", LinkedItemType);
            builder.AddComponentParameter(81, "LinkedItemId", LinkedItemId);
            builder.AddComponentParameter(82, "OnException", EventCallback.Factory.Create<Exception>(this, OnAddError));
            builder.AddComponentParameter(83, "OnSuccess", EventCallback.Factory.Create<long>(this, OnAddSuccess));
            builder.AddComponentReferenceCapture(84, value => _albumModal = (AlbumModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Only stores the index; the EventCallback created with this component as receiver causes
        /// the re-render that shows the new page.
        /// </summary>
        private void OnPageIndexChanged(int index) => _pageIndex = index;

        /// <summary>
        /// The OnLoading callback is started but not awaited, so the load continues without waiting
        /// for the parent's handler.
        /// </summary>
        private void SetIsLoading(bool value)
        {
            _isLoading = value;
            OnLoading.InvokeAsync(value);
        }

        protected override async Task OnParametersSetAsync()
        {
            // A change in any of the four tracked parameters, including ShowPhotoCount, triggers a
            // reload.
            if (_hasLoaded && _lastUserId == UserId && _lastLinkedItemType == LinkedItemType &&
                _lastLinkedItemId == LinkedItemId && _lastShowPhotoCount == ShowPhotoCount)
                return;
            // The snapshot is stored before awaiting Refresh, so a parameter set that arrives
            // mid-load with the same values returns early instead of starting a second fetch.
            _lastUserId = UserId;
            _lastLinkedItemType = LinkedItemType;
            _lastLinkedItemId = LinkedItemId;
            _lastShowPhotoCount = ShowPhotoCount;
            _hasLoaded = true;
            await Refresh();
        }

        private async Task OnAlbumClick(DocGalleryAlbum album)
        {
            // Any access other than ReadWrite, including None and ReadRequested, stops here, so
            // the parent only receives read-write albums.
            if (album.Access != DocRowAccessType.ReadWrite)
                return;

            await this.AlbumClick.InvokeAsync(album);
        }

        private async Task OnAlbumKeyDown(KeyboardEventArgs e, DocGalleryAlbum album)
        {
            // Enter and Space act like a click, matching the card's button role.
            if (e.Key == "Enter" || e.Key == " ")
                await OnAlbumClick(album);
        }

        private async Task RequestAccess(long albumId)
        {
            // The spinner is disposed when the method exits, including when the request throws.
            await using var spinner = await js.ShowSpinner();
            await docGallery.RequestAccess(
                albumId: albumId,
                albumUserId: UserId);

            // Setting the album to ReadRequested locally removes its request overlay on the next
            // render without a reload. First throws if the album is no longer in the current list,
            // and this step is skipped when the request call throws.
            _albums!.First(a => a.Id == albumId).Access = DocRowAccessType.ReadRequested;

            await js.ToastSuccess(LocalizationHelper.Localize<AlbumsPaged>(this, "RequestSent"),
                LocalizationHelper.Localize<AlbumsPaged>(this, "SentSuccessfully"));
        }

        public async ValueTask DisposeAsync()
        {
            // Disposes the injected JS helper together with this component.
            await js.DisposeAsync();
        }

        public async Task Refresh()
        {
            // The finally block resets the loading flag and raises OnLoading even when fetching
            // fails; the exception still reaches the caller.
            SetIsLoading(true);
            try
            {
                // The whole album list for the user and linked item is fetched at once, so paging
                // never calls the controller.
                _albums = await docGallery.GetAlbums(
                    userId: UserId,
                    linkedItemType: LinkedItemType,
                    linkedItemId: LinkedItemId
                );

                // The grid pages albums, so the pager counts albums. For example, albums with
                // 4, 0 and 7 photos give 3.
                _recordCount = _albums.Length;
            }
            finally
            {
                SetIsLoading(false);
            }
        }

        private async Task OnAddClick()
        {
            // Reached only through the add button, which exists only after the modal has been
            // rendered and captured.
            await _albumModal.OpenDialog(null);
        }

        private async Task OnAddSuccess(long albumId)
        {
            await js.ToastSuccess();

            // LinkedItemId > 0 is false for null, so a linked type with a null or zero id falls
            // through to the refresh branch.
            if (LinkedItemType != null && LinkedItemId > 0) // If linked to element, directly open album
            {
                // The new album is fetched and passed through OnAlbumClick, so it reaches the
                // parent only if it has read-write access; the list here is not reloaded in this
                // branch.
                var album = await docGallery.GetAlbum(UserId, albumId);
                await OnAlbumClick(album);
            }
            else
            {
                await Refresh();
            }
        }

        private async Task OnAddError(Exception ex)
        {
            // Errors from the modal are shown as a toast rather than in the message box.
            await ErrorHelper.ToastError(js, ex);
        }

    }
}
