/*
 * Declares the Reassign page's route, two query parameters, injected services and the state shared
 * with its logic part.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/assets/reassign")]
public partial class Reassign
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    /// <summary>
    /// Read from the `orgItemId` query value and passed to the hosted-organization lookup; 0 when
    /// absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrganizationId { get; set; }

    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    [Inject]
    private IHostedOrganizationsController HostedOrganizations { get; set; } = null!;

    [Inject]
    private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    private bool _isLoading = true;
    private AssetManagerAssetUi? _model;
    /// <summary>
    /// Readonly reference, filled once during initialization.
    /// </summary>
    private readonly List<DropdownItem<int>> _users = new();
}
