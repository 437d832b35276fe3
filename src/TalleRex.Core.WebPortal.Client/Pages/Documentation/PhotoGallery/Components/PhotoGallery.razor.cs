/*
 * A gallery view that shows either the images of one album or a paged list of albums.
 * OnParametersSetAsync reloads only when the user, album or linked-item parameters differ from the
 * last load. When it does reload, it clears the selection, warns with a toast if the gallery is
 * unavailable, and then either fetches the requested album or refreshes the album list.
 * OnAlbumClick and GoBackToAlbums switch between the two views by setting or clearing
 * _selectedAlbum.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public partial class PhotoGallery
{
    [Inject]
    private IJSRuntime js { get; set; }
    [Inject]
    private IDocGalleryController docGallery { get; set; }

    [Parameter] public bool WrapInPageContainer { get; set; } = true;
    [Parameter] public int UserId { get; set; }
    [Parameter] public int? AlbumId { get; set; }
    [Parameter] public int? LinkedItemId { get; set; }
    [Parameter] public DocTagType? LinkedItemType { get; set; }
    [Parameter] public bool? ShowPhotoCount { get; set; }

    private DocGalleryAlbum _selectedAlbum;
    private AlbumsPaged _albumsPaged;
    
    private bool _albumsIsLoading;
    private bool _imagesIsLoading;

    private int _lastUserId;
    private int? _lastAlbumId;
    private int? _lastLinkedItemId;
    private DocTagType? _lastLinkedItemType;
    private bool _hasLoaded;

    protected override async Task OnParametersSetAsync()
    {
        // The first call always passes, because _hasLoaded starts false.
        if (_hasLoaded && _lastUserId == UserId && _lastAlbumId == AlbumId &&
            _lastLinkedItemId == LinkedItemId && _lastLinkedItemType == LinkedItemType)
        {
            return;
        }
        
        _lastUserId = UserId;
        _lastAlbumId = AlbumId;
        _lastLinkedItemId = LinkedItemId;
        _lastLinkedItemType = LinkedItemType;
        _hasLoaded = true;
        
        _selectedAlbum = null;

        var status = await docGallery.GetAvailabilityStatus(UserId);

        // An unavailable status only raises a five-second toast; loading still continues.
        if (!status.IsAvailable && !string.IsNullOrWhiteSpace(status.Message))
        {
            await JsHelper.ToastError(js, status.Message, timeout: 5000);
        }

        // A null AlbumId compares false here, so null or zero falls through to the album list.
        if (AlbumId > 0)
        {
            // we have to load the album data and show the images
            
            _albumsIsLoading = true;

            try
            {
                _selectedAlbum = await docGallery.GetAlbum(UserId, AlbumId.Value);
            }
            finally
            {
                // The loading flag is cleared even if GetAlbum throws, and the exception still
                // propagates.
                _albumsIsLoading = false;
            }
        }
        else if (_albumsPaged != null)
        {
            await _albumsPaged.Refresh();
        }
    }
    
    private void OnAlbumClick(DocGalleryAlbum album)
    {
        _selectedAlbum = album;
        StateHasChanged();
    }

    public async Task GoBackToAlbums(bool refresh)
    {
        _selectedAlbum = null;
        
        // Callers can return to the list without reloading it by passing false.
        if (refresh && _albumsPaged != null)
        {
            await _albumsPaged.Refresh();
        }
    }
}
