/*
 * Code-behind for the asset photos page, which loads the system gallery album that belongs to one
 * asset. LoadAlbum checks documentation access for the asset and requests the album only when
 * access is granted. It keeps separate flags for loading, denied access and failure, and reports
 * errors as a toast. A child callback updates the image-loading flag.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/documentation/assets/edit/photos")]
    public partial class Photos
    {
        [Inject]
        private IDocGalleryController DocGalleryController { get; set; } = null!;

        [Inject]
        private IDocAccessController DocAccessController { get; set; } = null!;

        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Inject]
        private IconsService Icons { get; set; } = null!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int AssetId { get; set; }

        private DocGalleryAlbum? _selectedAlbum;
        private bool _isLoading = true;
        private bool _imagesIsLoading;
        private bool _hasAccess;
        /// <summary>
        /// Lets the page tell a failed load apart from denied access. Denied access also leaves
        /// _selectedAlbum null, but keeps this flag false.
        /// </summary>
        private bool _loadFailed;

        /// <summary>
        /// LoadAlbum resets every flag at its start, so later calls begin from a clean state.
        /// </summary>
        protected override Task OnInitializedAsync() => LoadAlbum();

        private async Task LoadAlbum()
        {
            _isLoading = true;
            _loadFailed = false;
            _imagesIsLoading = false;
            try
            {
                // The access check uses AssetId only, while the album lookup also passes UserId
                // and the Assets album type.
                _hasAccess = await DocAccessController.HasDocumentationAccess(DocItemType.Asset, AssetId);
                _selectedAlbum = _hasAccess
                    ? await DocGalleryController.GetSystemAlbumByType(UserId, GalleryAlbumTypeUi.Assets, AssetId)
                    : null;
            }
            catch (Exception ex)
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Assigned directly from whatever state the caller reports.
        /// </summary>
        private void OnImagesLoading(bool value) => _imagesIsLoading = value;

    }
}
