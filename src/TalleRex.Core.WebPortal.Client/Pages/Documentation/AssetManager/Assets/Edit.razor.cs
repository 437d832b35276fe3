/*
 * Code-behind for the asset general edit page, which loads an asset only after the caller passes
 * the documentation access check and then saves it back. OnInitializedAsync checks access for the
 * asset id and fetches the asset only when access is granted. Any error is shown as a toast, and
 * the loading flag is cleared in every case. OnSave pushes the edited model to the server, drops
 * the cached header entry for this user and asset, and returns the URL of this same page.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/documentation/assets/edit/general")]
    public partial class Edit
    {
        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;

        [Inject]
        public IDocAccessController DocAccessController { get; set; } = null!;

        [Inject]
        public IMemoryCache MemoryCache { get; set; } = null!;

        /// <summary>
        /// Read from the query string; used only when saving, as the cache key part and the route
        /// owner in the returned URL.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Asset id used both for the access check and for fetching the asset.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "deviceId")]
        public int? DeviceId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "refillFromDevice")]
        public bool RefillFromDevice { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "returnUrl")]
        public string? ReturnUrl { get; set; }

        private AssetManagerAssetUi? _model;
        /// <summary>
        /// Starts true so the page shows as loading until initialization finishes.
        /// </summary>
        private bool _isLoading = true;
        private bool _hasAccess;
        /// <summary>
        /// Starts at zero and changes only after a successful save.
        /// </summary>
        private int _headerVersion;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _hasAccess = await DocAccessController.HasDocumentationAccess(DocItemType.Asset, Id);
                // When access is denied, GetAsset is not called and _model stays null.
                _model = _hasAccess
                    ? await AssetManagerAssetsController.GetAsset(Id)
                    : null;
            }
            catch (Exception ex)
            {
                // Errors from either call end here and are not rethrown, so _model may still be
                // null afterwards.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// The null-forgiving uses assume _model was loaded before a save can be triggered. If
        /// UpdateAsset throws, the cache and header version stay untouched.
        /// </summary>
        private async Task<string?> OnSave()
        {
            await AssetManagerAssetsController.UpdateAsset(_model!);
            AssetDetailsHeader.Invalidate(MemoryCache, UserId, _model!.Id);
            _headerVersion++; // remount the header
            // For example, a saved asset with id 42 yields the general edit URL with id=42.
            return WebPortal.Shared.Url.UrlInfo.BuildUrl(
                Control.DocumentationAssetManager_AssetEditGeneral,
                UserId,
                null,
                null,
                new QueryParams
                {
                    { QueryParam.Id, $"{_model.Id}" },
                });
        }
    }
}
