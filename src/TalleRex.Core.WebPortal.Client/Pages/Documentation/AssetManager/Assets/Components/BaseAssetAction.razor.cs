/*
 * Base page that, on initialization, marks the asset named by the "id" query parameter inactive
 * using the Status a derived class provides, then shows a success toast and redirects to the
 * current user's asset index. There is no exception handling here, so a failed call stops before
 * the toast and the redirect.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class BaseAssetAction : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Inject]
        private AuthStateProvider Auth { get; set; }

        [Inject]
        private IAssetManagerAssetsController AssetManagerAssetsController { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        /// <summary>
        /// Read once in OnInitializedAsync; derived classes override it to choose the disposition
        /// status passed to SetInactiveAsset.
        /// </summary>
        protected virtual AssetDispositionStatusUi Status { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await AssetManagerAssetsController.SetInactiveAsset(Id, Status);

            await base.OnInitializedAsync();
            // The user is fetched only after the asset update succeeds, because the redirect needs
            // the user id.
            var currentUser = await Auth.GetCurrentUser();

            await JsHelper.ToastSuccess(Js);

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex, userId: currentUser.UserId));
        }
    }
}
