/*
 * Renders the remote desktop part of an organization's statistics as three quota tiles, for
 * servers, collections and users, inside a StatisticsSection. Component parameters and the
 * injected localizer supply every input, and Model drives the output: while it is null the section
 * is shown with Loading set and holds no tiles. Each tile gets a localized label, a link built by
 * UrlInfo.BuildUrl from the user, package and organization ids, and a QuotaViewer. Each viewer's
 * figures come from one allocated count and two created counts on Model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public class RemoteDesktopStatistics : ComponentBase
{
    /// <summary>
    /// Opens one StatisticsSection whose ChildContent fragment adds the three StatisticsTile
    /// components in a fixed order. The integer passed to each builder call is the sequence number
    /// Blazor uses to match frames between renders, so it must stay constant for a given call site.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsSection>(0);
        // The localizer is indexed with the key as it stands; with the stock string localizer a
        // missing resource yields the key text itself, so 'RemoteDesktop' would show verbatim
        // rather than fail.
        __builder.AddComponentParameter(1, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["RemoteDesktop"])));
        // Loading is simply Model being null, so the section stays in its loading state until the
        // parent passes a statistics object.
        __builder.AddComponentParameter(2, "Loading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Model is null));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // This fragment runs when StatisticsSection renders its content, so the null check is
            // made here; every Model read below sits under it.
            if (Model is not null)
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsTile>(4);
                __builder2.AddComponentParameter(5, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["RDSServers"])));
                // OrgItemId is wrapped as int? to fit BuildUrl's optional organization argument,
                // while UserId is already nullable and is passed through as is.
                __builder2.AddComponentParameter(6, "Url", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_RdsCollections, UserId, PackageId, new int?(OrgItemId))));
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(8);
                    // QuotaValue is the raw allocation, including the -1 value that the
                    // QuotaAvailable branch below treats specially.
                    __builder3.AddComponentParameter(9, "QuotaValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsServers));
                    __builder3.AddComponentParameter(10, "PackageId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(11, "QuotaUsedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsServersCurrentOrganization));
                    // Servers created by other organizations are the total created minus this
                    // organization's: with 7 created in all and 4 here, QuotaUsedOthersValue is 3.
                    __builder3.AddComponentParameter(12, "QuotaUsedOthersValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsServers - Model.CreatedRdsServersCurrentOrganization));
                    // Available is the allocation minus all created servers, not only this
                    // organization's, so 10 allocated and 7 created gives 3. An allocation of -1
                    // gives 0 instead, and nothing clamps the result, so 5 allocated and 7 created
                    // gives -2.
                    __builder3.AddComponentParameter(13, "QuotaAvailable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsServers != -1 ?
            Model.AllocatedRdsServers - Model.CreatedRdsServers : 0));
                    // Passed as a constant true on every tile in this section.
                    __builder3.AddComponentParameter(14, "InTheOrganizationText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                // The collections tile repeats the servers arithmetic over the collection
                // counters. For example, 4 allocated and 3 created in all, with 1 here, gives used
                // 1, others 2 and available 1.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsTile>(15);
                __builder2.AddComponentParameter(16, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["RDSCollections"])));
                __builder2.AddComponentParameter(17, "Url", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_RdsCollections, UserId, PackageId, new int?(OrgItemId))));
                __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(19);
                    __builder3.AddComponentParameter(20, "QuotaValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsCollections));
                    __builder3.AddComponentParameter(21, "PackageId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(22, "QuotaUsedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsCollectionsCurrentOrganization));
                    __builder3.AddComponentParameter(23, "QuotaUsedOthersValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsCollections - Model.CreatedRdsCollectionsCurrentOrganization));
                    __builder3.AddComponentParameter(24, "QuotaAvailable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsCollections != -1 ?
            Model.AllocatedRdsCollections - Model.CreatedRdsCollections : 0));
                    __builder3.AddComponentParameter(25, "InTheOrganizationText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                // The users tile applies the same arithmetic to the RDS user counters; an
                // allocation of -1 again yields 0 available.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics.StatisticsTile>(26);
                __builder2.AddComponentParameter(27, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(((string)((Microsoft.Extensions.Localization.IStringLocalizer)Localize)["RDSUsers"])));
                __builder2.AddComponentParameter(28, "Url", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_RdsCollections, UserId, PackageId, new int?(OrgItemId))));
                __builder2.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(30);
                    __builder3.AddComponentParameter(31, "QuotaValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsUsers));
                    __builder3.AddComponentParameter(32, "PackageId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(33, "QuotaUsedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsUsersCurrentOrganization));
                    __builder3.AddComponentParameter(34, "QuotaUsedOthersValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.CreatedRdsUsers - Model.CreatedRdsUsersCurrentOrganization));
                    __builder3.AddComponentParameter(35, "QuotaAvailable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.AllocatedRdsUsers != -1 ?
            Model.AllocatedRdsUsers - Model.CreatedRdsUsers : 0));
                    __builder3.AddComponentParameter(36, "InTheOrganizationText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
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
    /// Feeds both the tile links and each QuotaViewer.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Nullable, and forwarded unchanged to BuildUrl for every tile link.
    /// </summary>
    [Parameter]
    public int? UserId { get; set; }
    /// <summary>
    /// Statistics source for all three tiles; null means still loading and suppresses the tiles.
    /// </summary>
    [Parameter]
    public OrganizationStatisticsUi? Model { get; set; }
    /// <summary>
    /// Resolves the section title and tile labels from resources keyed on the Index type.
    /// </summary>
    [Inject]
    IStringLocalizer<Index> Localize { get; set; }
}
