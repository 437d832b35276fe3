/*
 * Renders a SharePoint section with one tile for standard site collections. It follows the
 * enterprise layout but reads the non-enterprise counters and links to the
 * SharepointSitecollections control. The tile appears only after Model is set; until then the
 * section shows Loading. Its QuotaViewer receives the allocation, this organization's created
 * count, the count created elsewhere and the remainder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public class SharepointStatistics : ComponentBase
{
    /// <summary>
    /// Produces a three-level nesting of section, tile and viewer, each closed in reverse order of
    /// opening; sequence numbers stay fixed per call site for Blazor's diffing.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsSection>(0);
        __builder.AddComponentParameter(1, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["SharePoint"])));
        __builder.AddComponentParameter(2, "Loading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Model is null));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The fragment reads Model when the section renders its child content, so the null
            // check sits here rather than only around the section.
            if (Model is not null)
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsTile>(4);
                __builder2.AddComponentParameter(5, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["SharePointSiteCollections"])));
                // UserId may be null; OrgItemId is wrapped into int? to match BuildUrl's optional
                // argument.
                __builder2.AddComponentParameter(6, "Url", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_SharepointSitecollections, UserId, PackageId, new int?(OrgItemId))));
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(8);
                    __builder3.AddComponentParameter(9, "QuotaValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedSharePointSiteCollections));
                    __builder3.AddComponentParameter(10, "PackageId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(11, "QuotaUsedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedSharePointSiteCollectionsCurrentOrganization));
                    // Count created by other organizations: 9 in total with 6 here gives 3.
                    __builder3.AddComponentParameter(12, "QuotaUsedOthersValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedSharePointSiteCollections - Model.CreatedSharePointSiteCollectionsCurrentOrganization));
                    // Remaining is the allocation minus the total created, so 10 and 9 give 1; an
                    // allocation of -1 gives 0 whatever the counts.
                    __builder3.AddComponentParameter(13, "QuotaAvailable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedSharePointSiteCollections != -1 ?
            Model.AllocatedSharePointSiteCollections - Model.CreatedSharePointSiteCollections : 0));
                    // Set to true unconditionally.
                    __builder3.AddComponentParameter(14, "InTheOrganizationText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Used in the tile link and handed to QuotaViewer.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int? UserId { get; set; }
    /// <summary>
    /// Null means not yet loaded: the tile is omitted and Loading is true.
    /// </summary>
    [Parameter]
    public OrganizationStatisticsUi? Model { get; set; }
    /// <summary>
    /// Supplies the 'SharePoint' title and the 'SharePointSiteCollections' label from resources
    /// keyed on the Index type.
    /// </summary>
    [Inject]
    IStringLocalizer<Index> Localize { get; set; }
}
