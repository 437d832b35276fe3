/*
 * Serves /settings/applications/index to signed-in users inside MainLayout by rendering one
 * ApplicationsList and handing it five Control constants: the page's own, plus those for adding
 * and editing, and two organization-level ones. The page keeps no state and does no work of its
 * own, so list behaviour depends on ApplicationsList.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/applications/index")]
public class Applications : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 5 are fixed literals so Blazor's diffing can match frames across
        // renders; a new parameter needs its own new number.
        builder.OpenComponent<ApplicationsList>(0);
        builder.AddComponentParameter(1, "Control", Control.DevicesApplications_Index);
        builder.AddComponentParameter(2, "CreateControl", Control.DevicesApplications_Add);
        builder.AddComponentParameter(3, "EditControl", Control.DevicesApplications_Edit);
        builder.AddComponentParameter(4, "OrgEditControl", Control.SpaceExchangeServer_ApplicationsEdit);
        builder.AddComponentParameter(5, "OrgIndexControl", Control.SpaceExchangeServer_Applications);
        builder.CloseComponent();
    }
}
