/*
 * Renders a statistics section of quota tiles for one organization's mail resources, each tile
 * linking to a management page and showing allocated, used-here, used-elsewhere and available
 * amounts. OnInitializedAsync first asks whether the package has the litigation-hold quota, then
 * loads the statistics model, and BuildRenderTree shows the section as loading until that model
 * arrives. BuildTiles then picks which tiles appear from the model's allocations, the HideItems
 * parameter and the quota flag. AddTile builds each tile with its nested quota viewer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public class ExchangeStatistics : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public bool HideItems { get; set; }

    /// <summary>
    /// Stays null until OnInitializedAsync finishes, so render code has to test it before reading
    /// any count.
    /// </summary>
    private OrganizationStatisticsUi _model = null!;
    /// <summary>
    /// Set once during initialization and read only to decide whether the litigation-hold tile is
    /// shown.
    /// </summary>
    private bool exchange2007_allowlitigationHold;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StatisticsSection>(0);
        builder.AddComponentParameter(1, "Title", (string)Localize["Exchange"]);
        // A render can happen while initialization is still awaiting, so the section reports
        // loading for as long as the model is absent.
        builder.AddComponentParameter(2, "Loading", _model == null);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildTiles);
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits tiles in a fixed order, each with its own stable outer sequence number, so the diff
    /// can match tiles across renders even when optional ones are skipped.
    /// </summary>
    private void BuildTiles(RenderTreeBuilder builder)
    {
        // This guard is needed because the child content can be rendered before the model has
        // loaded.
        if (_model == null)
        {
            return;
        }

        AddTile(builder, 4, "Mailboxes",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, UserId, PackageId, OrgItemId, null),
            _model.AllocatedMailboxes, _model.CreatedMailboxesCurrentOrganization, _model.CreatedMailboxes);

        AddTile(builder, 15, "MailboxRules",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_Exchangemailboxrules, UserId, PackageId, OrgItemId, null),
            _model.AllocatedMailboxRules, _model.CreatedMailboxRulesCurrentOrganization, _model.CreatedMailboxRules);

        AddTile(builder, 26, "SharedMailboxes",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, UserId, PackageId, OrgItemId, null),
            _model.AllocatedSharedMailboxes, _model.CreatedSharedMailboxesCurrentOrganization, _model.CreatedSharedMailboxes);

        AddTile(builder, 37, "ResourceMailboxes",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, UserId, PackageId, OrgItemId, null),
            _model.AllocatedResourceMailboxes, _model.CreatedResourceMailboxesCurrentOrganization, _model.CreatedResourceMailboxes);

        // Contacts, distribution lists and public folders are shown only when their allocation is
        // greater than zero.
        if (_model.AllocatedContacts > 0)
        {
            AddTile(builder, 48, "Contacts",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_Contacts, UserId, PackageId, OrgItemId, null),
                _model.AllocatedContacts, _model.CreatedContactsCurrentOrganization, _model.CreatedContacts);
        }

        if (_model.AllocatedDistributionLists > 0)
        {
            AddTile(builder, 59, "DistributionLists",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_Dlists, UserId, PackageId, OrgItemId, null),
                _model.AllocatedDistributionLists, _model.CreatedDistributionListsCurrentOrganization, _model.CreatedDistributionLists);
        }

        AddTile(builder, 70, "JournalingRules",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_Jrules, UserId, PackageId, OrgItemId, null),
            _model.AllocatedJournalingRules, _model.CreatedJournalingRulesCurrentOrganization, _model.CreatedJournalingRules);

        // Disk space, litigation hold and archiving tiles are all dropped when HideItems is set,
        // and litigation hold also requires the package quota read at initialization.
        if (!HideItems)
        {
            AddTile(builder, 81, "DiskSpace",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_StorageUsage, UserId, PackageId, OrgItemId, null),
                _model.AllocatedDiskSpace, _model.UsedDiskSpaceCurrentOrganization, _model.UsedDiskSpace);
        }

        if (_model.AllocatedPublicFolders > 0)
        {
            AddTile(builder, 92, "PublicFolders",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_PublicFolders, UserId, PackageId, OrgItemId, null),
                _model.AllocatedPublicFolders, _model.CreatedPublicFoldersCurrentOrganization, _model.CreatedPublicFolders);
        }

        if (!HideItems && exchange2007_allowlitigationHold)
        {
            AddTile(builder, 103, "LitigationHoldSpace",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_StorageUsage, UserId, PackageId, OrgItemId, null),
                _model.AllocatedLitigationHoldSpace, _model.UsedLitigationHoldSpaceCurrentOrganization, _model.UsedLitigationHoldSpace);
        }

        if (!HideItems)
        {
            AddTile(builder, 114, "ArchivingStorage",
                UrlInfo.BuildUrl(Control.SpaceExchangeServer_Archivingmailboxes, UserId, PackageId, OrgItemId, null),
                _model.AllocatedArchivingStorage, _model.UsedArchingStorageCurrentOrganization, _model.UsedArchingStorage);
        }
    }

    /// <summary>
    /// Wraps the tile in a region so its inner sequence numbers 0 to 10 are scoped to this tile and
    /// can repeat across tiles. Used-by-others is total use minus this organization's use, and
    /// available is allocation minus total use: allocated 10, usedTotal 4 and usedInOrganization 3
    /// give used 3, others 1 and available 6.
    /// </summary>
    private void AddTile(RenderTreeBuilder builder, int sequence, string labelKey, string url, int allocated, int usedInOrganization, int usedTotal)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<StatisticsTile>(0);
        builder.AddComponentParameter(1, "Label", (string)Localize[labelKey]);
        builder.AddComponentParameter(2, "Url", url);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<QuotaViewer>(4);
            content.AddComponentParameter(5, "QuotaValue", allocated);
            content.AddComponentParameter(6, "PackageId", PackageId);
            content.AddComponentParameter(7, "QuotaUsedValue", usedInOrganization);
            content.AddComponentParameter(8, "QuotaUsedOthersValue", usedTotal - usedInOrganization);
            // An allocation of -1 yields 0 available instead of the negative difference allocated
            // minus usedTotal.
            content.AddComponentParameter(9, "QuotaAvailable", allocated != -1 ? allocated - usedTotal : 0);
            content.AddComponentParameter(10, "InTheOrganizationText", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The quota check and the model load run one after the other, with the model assigned last, so
    /// once the model is non-null the litigation-hold flag is already set.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        exchange2007_allowlitigationHold = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.Exchange2007_allowlitigationHold);
        // Assigning the model is what turns off the loading state and lets BuildTiles emit tiles
        // on the next render.
        _model = await Proxy.GetExchangeStatisticsByOrganization(OrgItemId);
        await base.OnInitializedAsync();
    }

    [Inject] private IOrganizationSharedController Proxy { get; set; } = null!;
    [Inject] private IPackageQuotasController PackageQuotasProxy { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Localize { get; set; } = null!;
}
