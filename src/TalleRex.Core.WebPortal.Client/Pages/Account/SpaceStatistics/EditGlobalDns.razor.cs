/*
 * Shows the global DNS records of one package as a full page. The package id comes from the
 * packageId query value and passes unchanged to the records component. The records are wrapped in
 * PageContainerExt, which is given this page's control identifier and the View access level. The
 * component is told not to open in a modal.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/space-statistics/edit-global-dns")]
public class EditGlobalDns : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceSettings_EditGlobalDns);
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceSettings_EditGlobalDns);
        builder.AddComponentParameter(3, "Access", Components.AuthAccessType.View);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<GlobalDNSRecords>(5);
            __builder2.AddComponentParameter(6, "PackageId", PackageId);
            __builder2.AddComponentParameter(7, "OpenInModal", false);
            // The back button goes to the space home page for the same package, so leaving the DNS
            // records returns to where the package id came from.
            __builder2.AddComponentParameter(8, "BackButtonRedirectUrl", UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: PackageId));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
