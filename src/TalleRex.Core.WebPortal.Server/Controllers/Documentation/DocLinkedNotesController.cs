/*
 * Serves the notes linked to a documentation item: a paged list, linking several notes at once,
 * and unlinking one. Listing and unlinking go through the Notes proxy and linking through
 * TaggedItems. Each call converts the incoming DocTagType with the two private helpers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

[Authorize]
[Route("api/Documentation/[controller]/[action]")]
[ApiController]
public class DocLinkedNotesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IDocLinkedNotesController
{
    [HttpPost]
    public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter)
    {
        // The item's tag type and linked-item type are sent as int codes, with linkedItemId passed
        // twice between them.
        var notesByTags = await Proxies.Notes.GetRelatedNotesByTagsPagedAsync(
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
            true);

        // Total comes from the service result's Count, and Data holds the current page mapped row
        // by row to DocNoteRow.
        return new TablePagedDataUi<DocNoteRow>
        {
            Total = notesByTags.Count,
            Data = WebMapper.ToArray(notesByTags.Items, WebMapper.ToDocNoteRow)
        };
    }

    [HttpPost]
    public async Task LinkNotes(int userId, int linkedItemId, DocTagType linkedItemType, [FromQuery]DocTag[] notes)
    {
        var taggedType = MapLinkedItemType(linkedItemType);
        // Unmapped item types return early, so nothing is linked and the caller gets no error.
        if (taggedType == LinkedItemType.None)
            return;

        // Notes are added one at a time in array order. Each note's own type decides its tag type,
        // and every call shares the target item's mapped type.
        foreach (var note in notes)
        {
            await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                userId,
                WebMapper.ToTagType(note.Type),
                note.Id,
                taggedType,
                linkedItemId,
                DateTime.UtcNow,
                note.Name);
        }
    }

    [HttpPost]
    public async Task UnlinkNote(int userId, int linkedItemId, DocTagType linkedItemType, int noteId)
    {
        await Proxies.Notes.UnlinkNoteFromItemAsync(noteId, linkedItemId, MapTagType(linkedItemType), MapLinkedItemType(linkedItemType));
    }

    private TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType MapTagType(DocTagType linkedItemType) => WebMapper.ToTagType(linkedItemType);

    private LinkedItemType MapLinkedItemType(DocTagType linkedItemType) => WebMapper.ToLinkedItemType(linkedItemType);
}
