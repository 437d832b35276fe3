/*
 * Routed list page for Exchange Online disclaimers. It reads the org item, package and user ids
 * from the query string and renders the shared DisclaimersList component with them. It also passes
 * the Exchange Online control constants for the list, add and edit pages and sets ExchangeOnline
 * to true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Disclaimer;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/disclaimers/index")]
public class Index: ComponentBase
{
    #region Query Strings

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    #endregion

    /// <summary>
    /// EditControl is the same constant that the Edit and Users pages pass as SettingsControl, and
    /// AddControl is a separate constant from the one the Add page passes as Control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DisclaimersList>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeOnline_Disclaimers);
        builder.AddComponentParameter(2, "AddControl", Control.SpaceExchangeOnline_DisclaimerAdd);
        builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeOnline_DisclaimerEdit);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddComponentParameter(6, "UserId", UserId);
        builder.AddComponentParameter(7, "ExchangeOnline", true);
        builder.CloseComponent();
    }
}
