using System.Linq;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Code.Documentation.Notes;

/// <summary>
/// Service that esNotesController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface INotesController
{
    TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged GetNotesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] tags, bool fillUserAccess);

    Task<int> GetActiveNotesCountByUserId(int userId);

    TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged GetRelatedNotesByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool fillUserAccess);

    Task<int> AddNote(TalleRex.EnterpriseServer.Base.Documentation.Notes.AddNoteRequest request);

    void DeleteNote(int id);

    void UnlinkNoteFromItem(int noteId, int linkedItemId, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType itemTagType, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType itemLinkedType);

    TalleRex.EnterpriseServer.Base.Documentation.Notes.Note GetNoteById(int id);

    void UpdateNoteWithTags(int noteId, string note, bool isPrivate, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel[] selectedTags, int updatedBy, bool useInAIDecisionMaking);

    void SetRequiresAuthorization(List<int> ids, bool required);
}
