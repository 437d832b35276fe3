/*
 * Serves the passwords linked to a documentation item: a paged list, linking in batches, and
 * removing one link. The Passwords proxy handles listing and unlinking, and TaggedItems handles
 * linking. Both private helpers derive their enum from the same incoming DocTagType.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

[Authorize]
[Route("api/Documentation/[controller]/[action]")]
[ApiController]
public class DocLinkedPasswordsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IDocLinkedPasswordsController
{
    [HttpPost]
    public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter)
    {
        // Both enums are cast to int, the item id is sent twice between them, and two flags
        // (false, true) close the argument list.
        var passwordsByTags = await Proxies.Passwords.GetRelatedPasswordsByTagsPagedAsync(
            userId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            filter.StartRow(),
            filter.PageSize,
            (int)MapTagType(linkedItemType),
            linkedItemId,
            linkedItemId,
            (int)MapLinkedItemType(linkedItemType),
            false,
            true);

        // Total comes from Count on the service result, and Data is that page's items mapped to
        // DocPasswordRow.
        return new TablePagedDataUi<DocPasswordRow>
        {
            Total = passwordsByTags.Count,
            Data = WebMapper.ToArray(passwordsByTags.Items, WebMapper.ToDocPasswordRow)
        };
    }

    [HttpPost]
    public async Task LinkPasswords(int userId, int linkedItemId, DocTagType linkedItemType, [FromQuery]DocTag[] passwords)
    {
        var taggedType = MapLinkedItemType(linkedItemType);
        // If the item type has no LinkedItemType mapping, the request ends without any call.
        if (taggedType == LinkedItemType.None)
            return;

        // Each password becomes one awaited AddTaggedItemIfNotExistsAsync call, stamped with
        // UtcNow and carrying its Name. An empty query array does nothing, and an exception stops
        // the remaining adds.
        foreach (var password in passwords)
        {
            await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                userId,
                WebMapper.ToTagType(password.Type),
                password.Id,
                taggedType,
                linkedItemId,
                DateTime.UtcNow,
                password.Name);
        }
    }

    [HttpPost]
    public async Task UnlinkPassword(int userId, int linkedItemId, DocTagType linkedItemType, int passwordId)
    {
        // Removal passes the password id first, then the item id and both mapped types.
        await Proxies.Passwords.UnlinkPasswordFromItemAsync(passwordId, linkedItemId, MapTagType(linkedItemType), MapLinkedItemType(linkedItemType));
    }

    private TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType MapTagType(DocTagType linkedItemType) => WebMapper.ToTagType(linkedItemType);

    private LinkedItemType MapLinkedItemType(DocTagType linkedItemType) => WebMapper.ToLinkedItemType(linkedItemType);
}
