/*
 * Renders a service-levels section with one quota tile per service level of the organization whose
 * allocated value is not zero. While Model is null the section shows its loading state. Once Model
 * is set, the section appears only if at least one such level exists; otherwise nothing is
 * rendered. Each tile's label comes from the level's own description rather than the localizer,
 * and its QuotaViewer shows the allocated, used and remaining counts with a gauge.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using System.Linq;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public class ServiceLevelsStatistics : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null Model still renders the section so the loading state shows; a loaded Model with
        // no nonzero allocations skips the whole section, not just the tiles.
        if (Model is null || AllocatedLevels.Any())
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsSection>(0);
            __builder.AddComponentParameter(1, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["ServiceLevels"])));
            __builder.AddComponentParameter(2, "Loading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Model is null));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                if (Model is not null)
                {
                    foreach (var quota in AllocatedLevels)
                    {
                        // Every ', users' becomes ' (users)', so 'Gold, users' turns into 'Gold
                        // (users)'; a null description stays null and becomes a null label.
                        var quotaDesc = quota.QuotaDescription?.Replace(", users", " (users)");
                        // Each iteration reuses sequence numbers 4 to 14 and sets no key, so tiles
                        // are matched by position when the list of levels changes between renders.
                        __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsTile>(4);
                        __builder2.AddComponentParameter(5, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(quotaDesc));
                        __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(7);
                            __builder3.AddComponentParameter(8, "QuotaValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(quota.QuotaAllocatedValue));
                            __builder3.AddComponentParameter(9, "PackageId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                            __builder3.AddComponentParameter(10, "QuotaUsedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(quota.QuotaUsedValue));
                            // Remaining is allocated minus used, so 20 and 12 give 8; an
                            // allocation of -1 gives 0.
                            __builder3.AddComponentParameter(11, "QuotaAvailable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(quota.QuotaAllocatedValue != -1 ? quota.QuotaAllocatedValue - quota.QuotaUsedValue : 0));
                            // Unlike the other sections, this tile also passes the quota type and
                            // turns the gauge on. It supplies no figure for other organizations'
                            // use.
                            __builder3.AddComponentParameter(12, "QuotaTypeId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(quota.QuotaTypeId));
                            __builder3.AddComponentParameter(13, "InTheOrganizationText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder3.AddComponentParameter(14, "DisplayGauge", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                }
            }
            ));
            __builder.CloseComponent();
        }
    }

    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public OrganizationStatisticsUi? Model { get; set; }

    /// <summary>
    /// Evaluated afresh on every access, so the Any check and the foreach each run the filter over
    /// ServiceLevels; a null Model yields an empty sequence.
    /// </summary>
    IEnumerable<QuotaValueInfoUi> AllocatedLevels => Model?.ServiceLevels.Where(x => x.QuotaAllocatedValue != 0) ?? Enumerable.Empty<QuotaValueInfoUi>();
    [Inject]
    IStringLocalizer<Index> Localize { get; set; }
}
