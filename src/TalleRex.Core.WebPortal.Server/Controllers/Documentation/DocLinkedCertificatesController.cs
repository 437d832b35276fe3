/*
 * Serves the certificates linked to a documentation item: a paged, filtered list for one item,
 * linking a batch of certificates to it, and removing one link. Every action is a POST that
 * forwards to the Certificates or TaggedItems proxy inherited from ControllerBaseExt, and the
 * private helpers turn the incoming DocTagType into the enums those proxies take.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

[Authorize]
[Route("api/Documentation/[controller]/[action]")]
[ApiController]
public class DocLinkedCertificatesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IDocLinkedCertificatesController
{
    [HttpPost]
    public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter)
    {
        // The linked item goes to the service as a one-element tagged-item array built through
        // WebMapper, and StartRow() and PageSize select the page.
        var certificates = await Proxies.Certificates.GetCertificatesPagedAsync(
            userId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            filter.StartRow(),
            filter.PageSize,
            new[]{WebMapper.ToTaggedItem(new DocTag{Id=linkedItemId,Type=linkedItemType})},
            false,
            true);

        // Total is taken from the result's Count, not from the number of rows mapped into Data.
        return new TablePagedDataUi<DocCertificateRow>
        {
            Total = certificates.Count,
            Data = WebMapper.ToArray(certificates.Items, WebMapper.ToDocCertificateRow)
        };
    }

    [HttpPost]
    public async Task LinkCertificates(int userId, int linkedItemId, DocTagType linkedItemType, [FromQuery]DocTag[] certificates)
    {
        var taggedType = MapLinkedItemType(linkedItemType);
        // An item type that maps to LinkedItemType.None ends the request with no proxy call and no
        // error for the client.
        if (taggedType == LinkedItemType.None)
            return;

        // Each certificate is awaited before the next and gets its own UtcNow timestamp. An empty
        // array makes no calls, and a failing call stops the loop after the earlier ones were
        // sent.
        foreach (var certificate in certificates)
        {
            await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                userId,
                WebMapper.ToTagType(certificate.Type),
                certificate.Id,
                taggedType,
                linkedItemId,
                DateTime.UtcNow,
                certificate.Name);
        }
    }

    [HttpPost]
    public async Task UnlinkCertificate(int userId, int linkedItemId, DocTagType linkedItemType, int certificateId)
    {
        await Proxies.TaggedItems.DeleteTaggedItemsAsync(MapTagType(linkedItemType), linkedItemId, LinkedItemType.Certificate, certificateId);
    }

    private TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType MapTagType(DocTagType linkedItemType) => WebMapper.ToTagType(linkedItemType);

    private LinkedItemType MapLinkedItemType(DocTagType linkedItemType) => WebMapper.ToLinkedItemType(linkedItemType);
}
