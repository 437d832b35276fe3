/*
 * Shows one gallery album as a paged, filterable image grid, with an upload mode, a manage mode
 * for bulk actions, and album edit and delete. OnParametersSetAsync loads the current user once,
 * then refetches images only when the album or the linked item changes. RefreshImages fills
 * _images, FilterImages narrows them into _filteredImages, and ApplyPaging cuts the current page
 * into _curPageImages, which the render, the pager and the selection logic all read. The selected
 * ids in _checked are always pruned to the current page. Modal and gallery references are captured
 * during rendering and used later by the click handlers.
 */
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.BlueimpGallery;
using TalleRex.Core.WebPortal.Components.Dropzone;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public class ImagesPaged : ComponentBase, IAsyncDisposable
{
    [Parameter]
    [EditorRequired]
    public DocGalleryAlbum Album { get; set; } = null!;

    [Parameter]
    public bool ShowHeader { get; set; } = true;

    /// <summary>
    /// Ids of the images ticked in manage mode. ApplyPaging keeps it limited to ids on the current
    /// page, so it never holds selections from other pages.
    /// </summary>
    private List<long> _checked = new();
    /// <summary>
    /// Tags chosen in the tag filter, or asset ids wrapped as Assets tags. An image passes if any
    /// of its tags matches any entry here.
    /// </summary>
    private List<DocTag> FilterByTags { get; set; } = new();
    private AlbumModal _albumModal = null!;
    private ImageModal _imageModal = null!;
    private BlueimpGallery? _gallery;
    /// <summary>
    /// Fixed page length shared by ApplyPaging and the Pager. For example, page index 2 skips 30
    /// images and shows images 31 to 45; with 37 filtered images it shows 7.
    /// </summary>
    private const int PageSize = 15;

    /// <summary>
    /// When true, the render shows the Dropzone and Done button in place of the gallery and pager.
    /// </summary>
    private bool _showUpload;
    /// <summary>
    /// Set from the Dropzone's busy callback; it blocks the Done button and OnUploadDone while an
    /// upload is in flight.
    /// </summary>
    private bool _uploadBusy;
    private string? _uploadError;

    private int UserId => Album.UserId;
    private long AlbumId => Album.Id;

    [Parameter]
    public EventCallback<bool> OnBackClick { get; set; }

    [Parameter]
    public EventCallback<bool> OnLoading { get; set; }

    [Parameter]
    public int? LinkedItemId { get; set; }

    [Parameter]
    public DocTagType? LinkedItemType { get; set; }

    private bool _isLoading;
    /// <summary>
    /// Reports the loading state to the parent without awaiting the callback, so the caller
    /// continues at once.
    /// </summary>
    private void SetIsLoading(bool value)
    {
        _isLoading = value;
        OnLoading.InvokeAsync(value);
    }

    /// <summary>
    /// Zero-based page index. FilterImages resets it to 0 whenever the filters or the image list
    /// change.
    /// </summary>
    private int _pageIndex;
    /// <summary>
    /// Stays null until the first RefreshImages finishes, and the main content is not rendered
    /// while it is null. A failed first load sets it to an empty array, so the content still
    /// appears.
    /// </summary>
    private DocGalleryImage[] _images = null!;
    private DocGalleryImage[] _filteredImages = null!;
    private DocGalleryImage[] _curPageImages = null!;

    private UserUi? _user;
    private AuthUser? _authUser;
    private bool _allowEdit;
    private bool _allowDelete;

    /// <summary>
    /// Working copy of the album used for the title, URLs and modals. OnAlbumEditSuccess replaces
    /// it with a freshly fetched album, while Album keeps the parameter object.
    /// </summary>
    private DocGalleryAlbum _album = null!;
    private bool _isImagesManaging;
    private bool _isAllChecked;
    /// <summary>
    /// The last album id and linked item seen by OnParametersSetAsync. A parent re-render with the
    /// same three values does not refetch the images.
    /// </summary>
    private long _lastAlbumId;
    private int? _lastLinkedItemId;
    private DocTagType? _lastLinkedItemType;
    private bool _hasLoaded;
    /// <summary>
    /// A tag built from LinkedItemType and LinkedItemId. When set, only images carrying that exact
    /// tag are shown, and the tag filter hides that tag type.
    /// </summary>
    private DocTag? _linkedScope;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private IMemoryCache MemoryCache { get; set; } = null!;

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private IUsersController Users { get; set; } = null!;

    [Inject]
    private IDocGalleryController DocGallery { get; set; } = null!;

    /// <summary>
    /// Album edit and delete are offered only when neither linked value is supplied. A LinkedItemId
    /// of 0 with no type still turns them off, even though it creates no linked scope.
    /// </summary>
    private bool CanManageAlbum => !LinkedItemType.HasValue && !LinkedItemId.HasValue;

    /// <summary>
    /// The sequence numbers are fixed per source position and are used by Blazor's diffing, so they
    /// must not be reused or reordered when markup is added. The modals are rendered outside the
    /// _images check so their references exist before the first load finishes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_images != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "images-paged-content");
            if (ShowHeader)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "images-paged-header");
                builder.OpenElement(6, "h3");
                builder.AddAttribute(7, "class", "images-paged-title");
                builder.AddContent(9, _album.Name);
                builder.CloseElement();
                if (CanManageAlbum)
                {
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "images-paged-header-actions");
                    builder.OpenComponent<LinkButton>(13);
                    builder.AddComponentParameter(14, "Class", "images-paged-header-link");
                    builder.AddComponentParameter(15, "IconClass", "brilalin-pencil");
                    builder.AddComponentParameter(16, "Disabled", !_allowEdit);
                    builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, OnEditAlbumClick));
                    builder.AddComponentParameter(18, "Access", (AuthAccessType?)AuthAccessType.Edit);
                    builder.AddAttribute(19, "ChildContent", (RenderFragment)(b => b.AddContent(20, LocalizationHelper.Localize<ImagesPaged>(this, "EditAlbum"))));
                    builder.CloseComponent();
                    builder.AddMarkupContent(21, "\n");
                    builder.OpenComponent<LinkButton>(22);
                    builder.AddComponentParameter(23, "Class", "images-paged-header-link images-paged-header-link--danger");
                    builder.AddComponentParameter(24, "IconClass", "brilalin-trash");
                    builder.AddComponentParameter(25, "Disabled", !_allowDelete);
                    builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, OnDelete));
                    builder.AddComponentParameter(27, "Access", (AuthAccessType?)AuthAccessType.Delete);
                    builder.AddAttribute(28, "ChildContent", (RenderFragment)(b => b.AddContent(29, LocalizationHelper.Localize<ImagesPaged>(this, "DeleteAlbum"))));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // The asset filter replaces the tag filter only for Assets albums viewed without a
            // linked scope. Both filters feed FilterByTags through their callbacks.
            if (Album.Type == GalleryAlbumTypeUi.Assets && _linkedScope == null)
            {
                builder.OpenComponent<AssetsFilter>(30);
                builder.AddComponentParameter(31, "UserId", UserId);
                builder.AddComponentParameter(32, "FilterChanged", EventCallback.Factory.Create<int[]>(this, OnAssetFilterChanged));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<DocsTagsFilter>(33);
                builder.AddComponentParameter(34, "ContainerClass", "images-filter-row");
                builder.AddComponentParameter(35, "SelectorsClass", "images-filter-item");
                builder.AddComponentParameter(36, "UserId", UserId);
                builder.AddComponentParameter(37, "ExcludeTagType", _linkedScope?.Type);
                builder.AddComponentParameter(38, "SelectedValuesChanged", EventCallback.Factory.Create<List<DocTag>>(this, OnTagsFilterChanged));
                builder.CloseComponent();
            }

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "images-controls-row");
            if (_isImagesManaging)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "images-controls-left");
                builder.OpenComponent<CheckBox>(45);
                builder.AddComponentParameter(46, "Class", "all-check-box");
                builder.AddComponentParameter(47, "Checked", _isAllChecked);
                builder.AddComponentParameter(48, "Label", LocalizationHelper.Localize<ImagesPaged>(this, "CheckAll"));
                builder.AddComponentParameter(49, "OnChanged", EventCallback.Factory.Create<bool>(this, OnAllCheckedChanged));
                builder.CloseComponent();
                builder.AddMarkupContent(50, "\n");
                builder.OpenComponent<ImagesActions>(51);
                // Each selected long id is cast to int for the actions component, which reloads
                // this list through RefreshImages after it acts.
                builder.AddComponentParameter(52, "SelectedIds", _checked.Select(o => (int)o).ToArray());
                builder.AddComponentParameter(53, "UserId", _album.UserId);
                builder.AddComponentParameter(54, "UserRole", _user?.Role);
                builder.AddComponentParameter(55, "OnReload", EventCallback.Factory.Create(this, RefreshImages));
                builder.AddComponentParameter(56, "AlbumId", _album.Id);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "images-controls-right");
            builder.OpenComponent<Button>(60);
            builder.AddComponentParameter(61, "Type", ButtonType.Button);
            builder.AddComponentParameter(62, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(63, "Class", "images-paged-btn");
            builder.AddComponentParameter(64, "IconClass", "brilalin-plus");
            builder.AddComponentParameter(65, "Disabled", _showUpload);
            builder.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, OnAddImage));
            builder.AddComponentParameter(67, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(b => b.AddContent(69, LocalizationHelper.Localize<ImagesPaged>(this, "AddImage"))));
            builder.CloseComponent();
            builder.AddMarkupContent(70, "\n");
            builder.OpenComponent<Button>(71);
            builder.AddComponentParameter(72, "Type", ButtonType.Button);
            builder.AddComponentParameter(73, "Style", ButtonStyle.Outline);
            builder.AddComponentParameter(74, "Class", "images-paged-btn");
            builder.AddComponentParameter(75, "IconClass", "brilalin-photo");
            builder.AddComponentParameter(76, "Disabled", !_allowEdit || _showUpload);
            builder.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create(this, OnManageImagesClick));
            builder.AddComponentParameter(78, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddAttribute(79, "ChildContent", (RenderFragment)(b => b.AddContent(80, _isImagesManaging
                ? LocalizationHelper.Localize<ImagesPaged>(this, "CancelManageImages")
                : LocalizationHelper.Localize<ImagesPaged>(this, "ManageImages"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            if (_showUpload)
            {
                builder.OpenComponent<Dropzone>(81);
                builder.AddComponentParameter(82, "AcceptedFiles", AcceptedFiles.AllImages);
                // The query carries the album fields with the name URL-encoded. Absent linked
                // values interpolate as empty strings. An album id of -1 is sent as is, and
                // OnUploadSuccess adopts the id returned by the server.
                builder.AddComponentParameter(83, "UploadUrl", $"/api/Documentation/DocGallery/UploadImage?userId={_album.UserId}&albumId={_album.Id}&albumName={HttpUtility.UrlEncode(_album.Name)}&albumType={_album.Type}&linkedItemType={LinkedItemType}&linkedItemId={LinkedItemId}");
                builder.AddComponentParameter(84, "ResponseIdUrlParameter", "albumId");
                builder.AddComponentParameter(85, "DeleteUrl", $"/api/Documentation/DocGallery/DeleteImage?userId={_album.UserId}");
                builder.AddComponentParameter(86, "OnSuccess", EventCallback.Factory.Create<string>(this, OnUploadSuccess));
                builder.AddComponentParameter(87, "OnBusyChanged", EventCallback.Factory.Create<bool>(this, busy => { _uploadBusy = busy; }));
                builder.AddComponentParameter(88, "OnError", EventCallback.Factory.Create<string>(this, OnUploadError));
                builder.CloseComponent();
                if (!string.IsNullOrEmpty(_uploadError))
                {
                    builder.OpenElement(89, "div");
                    builder.AddAttribute(90, "class", "alert alert-danger");
                    builder.AddAttribute(91, "role", "alert");
                    builder.AddContent(93, _uploadError);
                    builder.CloseElement();
                }
                builder.OpenElement(94, "div");
                builder.AddAttribute(95, "class", "button-done");
                builder.OpenComponent<Button>(97);
                builder.AddComponentParameter(98, "Type", ButtonType.Button);
                builder.AddComponentParameter(99, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(100, "Class", "images-paged-btn");
                // Kept disabled while uploading; OnUploadDone checks the same flag again.
                builder.AddComponentParameter(101, "Disabled", _uploadBusy);
                builder.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create(this, OnUploadDone));
                builder.AddAttribute(103, "ChildContent", (RenderFragment)(b => b.AddContent(104, LocalizationHelper.Localize<ImagesPaged>(this, "Done"))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<BlueimpGallery>(105);
                builder.AddComponentParameter(106, "ImageClass", "image-area");
                // Builds the caption for the gallery slide at the given index into the current
                // page. The bounds check avoids indexing outside _curPageImages when the gallery
                // asks for an index from a different page size.
                builder.AddAttribute(107, "GalleryContent", (RenderFragment<int>)(context => b =>
                {
                    if (_curPageImages.Length != 0 && context >= 0 && context < _curPageImages.Length)
                    {
                        var image = _curPageImages[context];

                        b.OpenElement(108, "h3");
                        b.AddAttribute(109, "class", "title description");
                        b.AddContent(111, LocalizationHelper.Localize<ImagesPaged>(this, "Description"));
                        b.AddContent(112, ": ");
                        b.AddContent(113, image.Hashtags);
                        b.CloseElement();
                        b.AddMarkupContent(114, "\n");

                        b.OpenElement(115, "h3");
                        b.AddAttribute(116, "class", "title custom-title");
                        b.AddContent(118, LocalizationHelper.Localize<ImagesPaged>(this, "Title"));
                        b.AddContent(119, ": ");
                        b.AddContent(120, image.Title);
                        b.CloseElement();
                        b.AddMarkupContent(121, "\n");

                        b.OpenElement(122, "h3");
                        b.AddAttribute(123, "class", "title users-tags");
                        b.AddContent(125, LocalizationHelper.Localize<ImagesPaged>(this, "UsersTags"));
                        b.AddContent(126, ": ");
                        // Users and contacts share one caption line. Devices and locations each
                        // get their own line below.
                        b.AddContent(127, string.Join(", ", image.Tags
                            .Where(o => o.Type == DocTagType.User || o.Type == DocTagType.Contact)
                            .Select(o => o.Name)));
                        b.CloseElement();
                        b.AddMarkupContent(128, "\n");

                        b.OpenElement(129, "h3");
                        b.AddAttribute(130, "class", "title devices-tags");
                        b.AddContent(132, LocalizationHelper.Localize<ImagesPaged>(this, "DevicesTags"));
                        b.AddContent(133, ": ");
                        b.AddContent(134, string.Join(", ", image.Tags
                            .Where(o => o.Type == DocTagType.Device)
                            .Select(o => o.Name)));
                        b.CloseElement();
                        b.AddMarkupContent(135, "\n");

                        b.OpenElement(136, "h3");
                        b.AddAttribute(137, "class", "title locations-tags");
                        b.AddContent(139, LocalizationHelper.Localize<ImagesPaged>(this, "LocationsTags"));
                        b.AddContent(140, ": ");
                        b.AddContent(141, string.Join(", ", image.Tags
                            .Where(o => o.Type == DocTagType.Location)
                            .Select(o => o.Name)));
                        b.CloseElement();
                    }
                }));
                builder.AddAttribute(142, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenElement(143, "div");
                    b.AddAttribute(144, "class", "album-grid");
                    // Shown when the current page is empty, whether the album has no images or the
                    // filters exclude them all. The loop below then adds nothing.
                    if (_curPageImages.Length == 0)
                    {
                        b.OpenElement(146, "div");
                        b.AddAttribute(147, "class", "images-empty-state");
                        b.AddAttribute(148, "role", "status");
                        b.AddMarkupContent(150, "<img src=\"img/ufo-empty-state.svg\" alt class=\"images-empty-state-image\">\n");
                        b.OpenElement(151, "div");
                        b.AddAttribute(152, "class", "images-empty-state-text");
                        b.OpenElement(154, "span");
                        b.AddAttribute(155, "class", "images-empty-state-title");
                        b.AddContent(157, LocalizationHelper.Localize<ImagesPaged>(this, "NoImages"));
                        b.CloseElement();
                        b.CloseElement();
                        b.CloseElement();
                    }

                    foreach (var img in _curPageImages)
                    {
                        b.OpenElement(158, "div");
                        b.AddAttribute(159, "class", "album-card");
                        if (_isImagesManaging)
                        {
                            b.OpenComponent<CheckBox>(161);
                            b.AddComponentParameter(162, "Class", "selected-check-box");
                            b.AddComponentParameter(163, "Checked", _checked.Contains(img.Id));
                            b.AddComponentParameter(164, "OnChanged", EventCallback.Factory.Create<bool>(this, val => OnCheckedChanged(img.Id, val)));
                            b.CloseComponent();
                        }
                        b.OpenElement(165, "div");
                        b.AddAttribute(166, "class", "album-photo-container");
                        // A click on the photo area opens the image editor only in manage mode,
                        // via OnImageClick. The anchor below has its default action prevented, so
                        // clicking neither follows nor downloads the link.
                        b.AddAttribute(167, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnImageClick(img)));
                        b.OpenElement(169, "a");
                        b.AddAttribute(170, "href", img.ExternalPath);
                        b.AddAttribute(171, "download", img.Title);
                        b.AddAttribute(172, "title", img.DateOfCreation + " - " + img.Title);
                        b.AddEventPreventDefaultAttribute(173, "onclick", true);
                        b.OpenElement(175, "img");
                        b.AddAttribute(176, "class", "album-photo");
                        b.AddAttribute(177, "src", img.ExternalPath);
                        b.AddAttribute(178, "alt", img.Title);
                        b.CloseElement();
                        b.AddMarkupContent(180, "\n<div class=\"album-photo-shader\"></div>");
                        b.CloseElement();
                        if (img.IsMainImage)
                        {
                            b.AddMarkupContent(181, "<i class=\"fa fa-check-circle fa-3x main-image-icon\"></i>");
                        }
                        b.CloseElement();
                        b.AddMarkupContent(182, "\n");
                        b.OpenElement(183, "span");
                        b.AddAttribute(184, "class", "album-name");
                        b.AddContent(186, img.Title);
                        b.CloseElement();
                        b.CloseElement();
                    }
                    b.CloseElement();
                }));
                // The gallery reference is captured only while the upload view is hidden. The
                // manage button is disabled during upload, so OnManageImagesClick always finds a
                // reference.
                builder.AddComponentReferenceCapture(187, value => _gallery = (BlueimpGallery)value);
                builder.CloseComponent();
                builder.AddMarkupContent(188, "\n");
                builder.OpenComponent<Pager>(189);
                builder.AddComponentParameter(190, "PageSize", PageSize);
                // Counts the filtered images, not all images, so the page count follows the active
                // filters.
                builder.AddComponentParameter(191, "RecordsCount", _filteredImages.Length);
                builder.AddComponentParameter(192, "PageIndex", _pageIndex);
                builder.AddComponentParameter(193, "PageIndexChanged", EventCallback.Factory.Create<int>(this, OnPageIndexChanged));
                builder.CloseComponent();
            }

            // The back button appears only if the parent handles OnBackClick. A plain back passes
            // false, while a successful delete passes true.
            if (OnBackClick.HasDelegate)
            {
                builder.OpenElement(194, "div");
                builder.AddAttribute(195, "class", "images-paged-back-container");
                builder.OpenComponent<Button>(197);
                builder.AddComponentParameter(198, "Style", ButtonStyle.Outline);
                builder.AddComponentParameter(199, "OnClick", EventCallback.Factory.Create(this, OnBackButtonClick));
                builder.AddAttribute(200, "ChildContent", (RenderFragment)(b => b.AddContent(201, LocalizationHelper.Localize<ImagesPaged>(this, "Back"))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenComponent<AlbumModal>(202);
        builder.AddComponentParameter(203, "UserId", UserId);
        builder.AddComponentParameter(204, "OnException", EventCallback.Factory.Create<Exception>(this, OnAlbumEditError));
        builder.AddComponentParameter(205, "OnSuccess", EventCallback.Factory.Create<long>(this, OnAlbumEditSuccess));
        builder.AddComponentReferenceCapture(206, value => _albumModal = (AlbumModal)value);
        builder.CloseComponent();
        builder.AddMarkupContent(207, "\n");
        builder.OpenComponent<ImageModal>(208);
        builder.AddComponentParameter(209, "UserId", UserId);
        builder.AddComponentParameter(210, "OnException", EventCallback.Factory.Create<Exception>(this, OnImageEditError));
        builder.AddComponentParameter(211, "OnSuccess", EventCallback.Factory.Create(this, OnImageEditSuccess));
        builder.AddComponentReferenceCapture(212, value => _imageModal = (ImageModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Check-all covers only the current page: it replaces the selection with that page's ids, or
    /// clears it.
    /// </summary>
    private void OnAllCheckedChanged(bool @checked)
    {
        if (@checked)
        {
            _checked = _curPageImages.Select(o => o.Id).ToList();
        }
        else
        {
            _checked = new List<long>();
        }
        _isAllChecked = @checked;
    }

    /// <summary>
    /// Adds or removes one id without creating duplicates. Check-all is then on only when every
    /// image on the page is ticked: for example, 15 of 15 sets it, and 14 of 15 clears it.
    /// </summary>
    private void OnCheckedChanged(long id, bool @checked)
    {
        if (@checked && !_checked.Contains(id))
        {
            _checked.Add(id);
        }
        else if (!@checked && _checked.Contains(id))
        {
            _checked.Remove(id);
        }

        _isAllChecked = _checked.Count == _curPageImages.Length;
    }

    /// <summary>
    /// The selection is cleared before paging because it only ever refers to the page being left.
    /// </summary>
    private void OnPageIndexChanged(int index)
    {
        _pageIndex = index;
        _checked = new List<long>();
        _isAllChecked = false;
        ApplyPaging();
    }

    /// <summary>
    /// An album id of -1 denies both edit and delete. Delete also requires edit, so a role with
    /// only the Delete flag still gets no delete.
    /// </summary>
    private void CheckPermissions()
    {    
        _allowEdit = AlbumId != -1 && AuthHelper.GetPermission(_authUser, PeerPerm.DocumentationPhotoGallery).HasFlag(RoleAccessTypeUi.EditData);
        _allowDelete = _allowEdit && AuthHelper.GetPermission(_authUser, PeerPerm.DocumentationPhotoGallery).HasFlag(RoleAccessTypeUi.Delete);
    }
    
    /// <summary>
    /// The current user and the album owner's info are fetched only on the first parameter set. The
    /// owner info comes from the memory cache keyed by UserId, so other components looking up the
    /// same user share the result.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (!_hasLoaded)
        {
            _authUser = await AuthStateProvider.GetCurrentUser();
            _user = await MemoryCache.GetOrCreateLookupAsync($"UserInfo_{UserId}", () => Users.GetUserInfo(UserId));
            _hasLoaded = true;
        }

        // Returning here keeps the current page, filters and selection intact across parent
        // re-renders that leave the album and linked item unchanged.
        if (_lastAlbumId == Album.Id
            && _lastLinkedItemId == LinkedItemId
            && _lastLinkedItemType == LinkedItemType)
        {
            return;
        }

        _lastAlbumId = Album.Id;
        _lastLinkedItemId = LinkedItemId;
        _lastLinkedItemType = LinkedItemType;
        
        // Permissions are recomputed on each album change because they depend on AlbumId.
        CheckPermissions();

        _album = Album;
        _checked = new List<long>();
        _isAllChecked = false;

        // A scope is built only when both linked values are present and the id is positive. For
        // example, type Device with id 7 gives scope {Device, 7}, while id 0 gives no scope and
        // shows every image.
        _linkedScope = LinkedItemType.HasValue && LinkedItemId.HasValue && LinkedItemId.Value > 0
            ? new DocTag { Type = LinkedItemType.Value, Id = LinkedItemId.Value }
            : null;
        // Filters are reset because the filter components may change with the scope: the asset
        // filter versus the tag filter, and the excluded tag type.
        FilterByTags = new List<DocTag>();

        await RefreshImages();
    }

    /// <summary>
    /// A null response is treated as an empty album. On failure, images from an earlier load are
    /// kept, or an empty array is set on the first load, and filtering still runs so the grid and
    /// pager stay consistent before the error toast.
    /// </summary>
    private async Task RefreshImages()
    {
        SetIsLoading(true);
        try
        {
            _images = await DocGallery.GetPhotos(AlbumId) ?? Array.Empty<DocGalleryImage>();
            FilterImages();
        }
        catch (Exception ex)
        {
            if (_images == null)
            {
                _images = Array.Empty<DocGalleryImage>();
            }
            FilterImages();
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            SetIsLoading(false);
        }
    }

    private void FilterImages()
    {
        // Any change to the image list or filters returns to the first page, so the page index
        // never points past the new result.
        _pageIndex = 0;
        var filtered = _images ?? Array.Empty<DocGalleryImage>();

        // The linked scope filter requires a tag matching both Id and Type. It is applied before
        // and independently of the user's tag filter, so the two combine with AND.
        if (_linkedScope != null)
        {
            filtered = filtered
                .Where(o => o.Tags.Any(tag => tag.Id == _linkedScope.Id && tag.Type == _linkedScope.Type))
                .ToArray();
        }

        if (FilterByTags.Count > 0)
        {
            // Within the user's tag filter the match is OR: an image with tags {Device 3} passes
            // the filter [{Device 3}, {Location 5}].
            filtered = filtered
                .Where(o => o.Tags.Any(tag => FilterByTags.Any(t => t.Id == tag.Id && t.Type == tag.Type)))
                .ToArray();
        }

        _filteredImages = filtered;
        ApplyPaging();
    }

    /// <summary>
    /// Slices the current page out of _filteredImages, then drops any selected id not on it.
    /// Check-all stays off for an empty page, so 0 == 0 does not count as all selected.
    /// </summary>
    private void ApplyPaging()
    {
        _curPageImages = _filteredImages
            .Skip(_pageIndex * PageSize)
            .Take(PageSize)
            .ToArray();

        var ids = _curPageImages.Select(o => o.Id).ToHashSet();
        _checked = _checked.Where(ids.Contains).ToList();
        _isAllChecked = _curPageImages.Length > 0 && _checked.Count == _curPageImages.Length;
    }

    /// <summary>
    /// Leaves manage mode and clears the last error before showing the Dropzone, so the manage
    /// controls and the old alert are hidden during upload.
    /// </summary>
    private void OnAddImage()
    {
        _isImagesManaging = false;
        _uploadBusy = false;
        _uploadError = null;
        _showUpload = true;
    }

    /// <summary>
    /// Images are refetched only when the user leaves upload mode, not after each file, so the grid
    /// catches up with all uploads at once.
    /// </summary>
    private async Task OnUploadDone()
    {
        if (_uploadBusy)
        {
            return;
        }

        _showUpload = false;
        await RefreshImages();
    }

    /// <summary>
    /// Each toggle clears the selection. The new mode is passed to the gallery's Disable, which is
    /// called with true on entering manage mode and false on leaving it.
    /// </summary>
    private async Task OnManageImagesClick()
    {
        _isImagesManaging = !_isImagesManaging;
        _checked = new List<long>();
        _isAllChecked = false;
        await _gallery!.Disable(_isImagesManaging);
    }

    /// <summary>
    /// Repeats the conditions that hide or disable the header link, so a stray call does not open
    /// the dialog.
    /// </summary>
    private async Task OnEditAlbumClick()
    {
        if (!CanManageAlbum || !_allowEdit)
        {
            return;
        }

        await _albumModal.OpenDialog(_album);
    }

    /// <summary>
    /// Refetches the album by UserId and AlbumId rather than using the id argument. The return in
    /// the catch still runs the finally block, and the success toast appears only after a
    /// successful reload.
    /// </summary>
    private async Task OnAlbumEditSuccess(long albumId)
    {
        SetIsLoading(true);
        try
        {
            _album = await DocGallery.GetAlbum(UserId, AlbumId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
            return;
        }
        finally
        {
            SetIsLoading(false);
        }

        await JsHelper.ToastSuccess(CommonJs);
    }

    private async Task OnAlbumEditError(Exception ex)
    {
        await ErrorHelper.ToastError(CommonJs, ex);
    }

    /// <summary>
    /// The image list is refetched before the success toast, so the grid shows the edit when the
    /// toast appears.
    /// </summary>
    private async Task OnImageEditSuccess()
    {
        SetIsLoading(true);
        try
        {
            await RefreshImages();
        }
        finally
        {
            SetIsLoading(false);
        }

        await JsHelper.ToastSuccess(CommonJs);
    }

    private async Task OnImageEditError(Exception ex)
    {
        await ErrorHelper.ToastError(CommonJs, ex);
    }

    /// <summary>
    /// Disposes the injected CommonJs instance when this component is removed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await CommonJs.DisposeAsync();
    }

    private async Task OnBackButtonClick()
    {
        await OnBackClick.InvokeAsync(false);
    }

    /// <summary>
    /// Repeats the link's own guards, then asks for confirmation before any server call.
    /// </summary>
    private async Task OnDelete()
    {
        if (!CanManageAlbum || !_allowDelete)
        {
            return;
        }

        bool confirm = await JsHelper.Confirm(CommonJs, LocalizationHelper.Localize<ImagesPaged>(this, "DeleteConfirm"), Icons.Class(IconUi.CircleExclamation));
        if (!confirm)
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block ends, whether the delete succeeds or
            // throws.
            await using var spinner = await JsHelper.ShowSpinner(CommonJs);
            await DocGallery.DeleteAlbum(_album.Id, _album.UserId);
            // Passes true so the parent can tell a deletion apart from a plain back click.
            await OnBackClick.InvokeAsync(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
    }

    /// <summary>
    /// Outside manage mode the click is left to the gallery; only manage mode opens the edit
    /// dialog.
    /// </summary>
    private async Task OnImageClick(DocGalleryImage image)
    {
        if (_isImagesManaging)
        {
            await _imageModal.OpenDialog(image);
        }
    }

    /// <summary>
    /// For an album still at id -1, the first successful upload's JSON result supplies the real id.
    /// It is written to both Album and _album, so later upload URLs, permissions and refetches use
    /// it. CheckPermissions then re-enables edit and delete where the role allows.
    /// </summary>
    public Task OnUploadSuccess(string message)
    {
        if (_album.Id == -1)
        {
            Album.Id = _album.Id = JsonConvert.DeserializeObject<ImageUploadResult>(message)!.AlbumId;
            CheckPermissions();
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// The message is both kept for the alert under the Dropzone and shown as a toast. OnAddImage
    /// clears the alert on the next upload session.
    /// </summary>
    private async Task OnUploadError(string message)
    {
        _uploadError = message;
        await JsHelper.ToastError(CommonJs, message);
    }

    private void OnTagsFilterChanged(List<DocTag> tags)
    {
        FilterByTags = tags;
        FilterImages();
    }

    /// <summary>
    /// Asset ids are wrapped as Assets-type tags so they pass through the same tag matching in
    /// FilterImages.
    /// </summary>
    private void OnAssetFilterChanged(int[] assets)
    {
        FilterByTags = assets
            .Select(o => new DocTag { Type = DocTagType.Assets, Id = o })
            .ToList();
        FilterImages();
    }
}
