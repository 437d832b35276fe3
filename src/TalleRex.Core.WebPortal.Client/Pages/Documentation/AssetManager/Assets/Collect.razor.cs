/*
 * Declares the Collect page's route, query parameter, injected services and loading/model state.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/assets/collect")]
public partial class Collect
{
    /// <summary>
    /// Bound from the `id` query value; when it is absent the value is 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Inject]
    private IHostedOrganizationsController HostedOrganizations { get; set; } = null!;

    [Inject]
    private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    /// <summary>
    /// Starts true so the page shows loading from the first render until initialization ends.
    /// </summary>
    private bool _isLoading = true;
    private AssetManagerAssetUi? _model;
}
