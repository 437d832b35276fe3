/*
 * Shows a user's display name in bold, a large VIP icon when the user is flagged VIP, and a
 * colored dot with the name of the user's support service level. The service levels are fetched
 * once during initialization and matched to Model.LevelId. The render tree reads that match from
 * _serviceLevel, so the level part appears only once a match has been found.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class UserTitle : ComponentBase
{
    [Parameter]
    public OrganizationUserUi Model { get; set; }

    [Inject]
    private IconsService I { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

    private ServiceLevelUi _serviceLevel;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // A null Model renders nothing at all.
        if (Model != null)
        {
            __builder.OpenElement(0, "strong");
            __builder.AddContent(1, Model.DisplayName);
            __builder.CloseElement();
            if (Model.IsVIP)
            {
                __builder.OpenElement(2, "i");
                __builder.AddAttribute(3, "class", I.Class(IconUi.Vip, IconSize.Large));
                __builder.CloseElement();
            }
            if (_serviceLevel != null)
            {
                __builder.OpenElement(4, "span");
                __builder.AddMarkupContent(5, "\r\n            &nbsp;\r\n            ");
                __builder.OpenElement(6, "i");
                __builder.AddAttribute(7, "class", "fas fa-circle");
                // Color is expected without the leading hash, for example "FF0000" gives "color:
                // #FF0000".
                __builder.AddAttribute(8, "style", "color: #" + _serviceLevel.Color);
                __builder.CloseElement();
                __builder.AddMarkupContent(9, "\r\n            &nbsp;\r\n            ");
                __builder.OpenElement(10, "strong");
                __builder.AddContent(11, _serviceLevel.LevelName);
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// Blazor renders once before the awaited fetch completes and again after it, so the level
    /// appears on the second render. A Model given after initialization is never matched, because
    /// the lookup runs only here.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var supportServiceLevels = await OrganizationSharedController.GetSupportServiceLevels();
        if (Model != null)
        {
            _serviceLevel = supportServiceLevels.FirstOrDefault(l => l.LevelId == Model.LevelId);
        }

        await base.OnInitializedAsync();
    }
}
