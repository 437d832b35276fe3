/*
 * Loads the health overviews for the organization item named in the query string and sorts them so
 * services with issues come first, each group then ordered by service.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/service-health")]
public partial class ServiceHealthPage : ComponentBase
{
    /// <summary>
    /// Stays null until the overviews load, and stays null if the proxy returns null.
    /// </summary>
    private ServiceHealthUi[] _serviceHealth;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int ItemId { get; set; }

    [Inject]
    private IServiceHealthController ServiceHealthProxy { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _serviceHealth = await ServiceHealthProxy.GetHealthOverviews(ItemId);
        // The sort key false sorts before true, so entries whose Issues is null or non-empty come
        // before entries with an empty Issues list; for example, B with one issue precedes A with
        // none.
        _serviceHealth = _serviceHealth?.OrderBy(s => s.Issues != null && !s.Issues.Any())
            .ThenBy(s => s.Service).ToArray();
    }
}
