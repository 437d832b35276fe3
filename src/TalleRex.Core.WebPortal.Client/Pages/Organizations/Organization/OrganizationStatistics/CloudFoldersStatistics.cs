/*
 * Renders the cloud-folder part of an organization's statistics as one section of four quota
 * tiles, built directly with RenderTreeBuilder. BuildRenderTree opens a StatisticsSection with a
 * localized title and a loading flag, and hands it RenderTiles as its child content. RenderTiles
 * draws the tiles only once Model is set. Each tile goes through AddTile, which wraps a
 * QuotaViewer in a StatisticsTile and works out the remaining quota from the total usage it is
 * given.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;
public class CloudFoldersStatistics : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public OrganizationStatisticsUi Model { get; set; }

    [Inject]
    private IOrganizationSharedController Proxy { get; set; }

    [Inject]
    private IStringLocalizer<Index> Localize { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StatisticsSection>(0);
        builder.AddComponentParameter(1, "Title", (string)Localize["CloudFolders"]);
        // Loading stays true while the parent has not yet supplied Model; during that time
        // RenderTiles adds nothing to the section.
        builder.AddComponentParameter(2, "Loading", Model == null);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderTiles);
        builder.CloseComponent();
    }

    private void RenderTiles(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            // The "others" value is the total usage minus this organization's share; for example,
            // 50 used in total with 20 here passes 20 as used and 30 as used by others. The tiles
            // take sequence numbers 0, 2, 4 and 6, with the whitespace markup between them at 1, 3
            // and 5.
            AddTile(builder, 0, "CloudFoldersUsedDiskspace",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, UserId, PackageId, OrgItemId),
                Model.AllocatedEnterpriseStorageSpace,
                Model.UsedEnterpriseStorageSpaceCurrentOrganization,
                Model.UsedEnterpriseStorageSpace - Model.UsedEnterpriseStorageSpaceCurrentOrganization,
                Model.UsedEnterpriseStorageSpace);
            builder.AddMarkupContent(1, "\r\n        ");
            AddTile(builder, 2, "CloudFoldersFolders",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, UserId, PackageId, OrgItemId),
                Model.AllocatedEnterpriseStorageFolders,
                Model.CreatedEnterpriseStorageFoldersCurrentOrganization,
                Model.CreatedEnterpriseStorageFolders - Model.CreatedEnterpriseStorageFoldersCurrentOrganization,
                Model.CreatedEnterpriseStorageFolders);
            builder.AddMarkupContent(3, "\r\n        ");
            AddTile(builder, 4, "CloudFoldersPersonalFolders",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStoragePersonalFolders, UserId, PackageId, OrgItemId),
                Model.AllocatedEnterpriseStoragePersonalFolders,
                Model.CreatedEnterpriseStoragePersonalFoldersCurrentOrganization,
                Model.CreatedEnterpriseStoragePersonalFolders - Model.CreatedEnterpriseStoragePersonalFoldersCurrentOrganization,
                Model.CreatedEnterpriseStoragePersonalFolders);
            builder.AddMarkupContent(5, "\r\n        ");
            // Null is passed for the others value here, so this tile's QuotaViewer receives no
            // QuotaUsedOthersValue at all, and the total usage is simply this organization's
            // usage.
            AddTile(builder, 6, "CloudFoldersPersonalFoldersSpaces",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStoragePersonalFolders, UserId, PackageId, OrgItemId),
                Model.AllocatedEnterpriseStoragePersonalFoldersSpaces,
                Model.UsedEnterpriseStoragePersonalFoldersSpaces,
                null,
                Model.UsedEnterpriseStoragePersonalFoldersSpaces);
        }
    }

    private void AddTile(RenderTreeBuilder builder, int sequence, string labelKey, string url,
        int quotaValue, int quotaUsedValue, int? quotaUsedOthersValue, int usedTotal)
    {
        // A quota of -1 marks an unlimited quota, and the available amount is then reported as 0.
        // Otherwise it is quota minus total usage: a quota of 100 with 70 used gives 30. If usage
        // exceeds the quota, the negative result is passed on unchanged.
        int quotaAvailable = quotaValue != -1 ? quotaValue - usedTotal : 0;

        // The region gives each tile its own sequence-number space, so the inner numbers 0 to 10
        // can repeat across tiles without upsetting Blazor's diffing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<StatisticsTile>(0);
        builder.AddComponentParameter(1, "Label", (string)Localize[labelKey]);
        builder.AddComponentParameter(2, "Url", url);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<QuotaViewer>(4);
            content.AddComponentParameter(5, "QuotaValue", quotaValue);
            content.AddComponentParameter(6, "PackageId", PackageId);
            content.AddComponentParameter(7, "QuotaUsedValue", quotaUsedValue);
            // Sequence 8 is emitted only when a value exists; leaving a gap in the sequence
            // numbers is allowed, and the numbers stay fixed between renders.
            if (quotaUsedOthersValue.HasValue)
            {
                content.AddComponentParameter(8, "QuotaUsedOthersValue", quotaUsedOthersValue.Value);
            }
            content.AddComponentParameter(9, "QuotaAvailable", quotaAvailable);
            content.AddComponentParameter(10, "InTheOrganizationText", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
