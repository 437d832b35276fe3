using System.Linq;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esNotes: holds the services that esNotes hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esNotesController
{
    private readonly INotesController _notesController;

    public esNotesController(INotesController notesController)
    {
        _notesController = notesController;
    }

    public TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged GetNotesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] tags, bool fillUserAccess) => _notesController.GetNotesPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tags, fillUserAccess);

    public Task<int> GetActiveNotesCountByUserId(int userId) => _notesController.GetActiveNotesCountByUserId(userId);

    public TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged GetRelatedNotesByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool fillUserAccess) => _notesController.GetRelatedNotesByTagsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tagType, tagTypeId, linkedItemId, linkedItemType, fillUserAccess);

    public Task<int> AddNote(TalleRex.EnterpriseServer.Base.Documentation.Notes.AddNoteRequest request) => _notesController.AddNote(request);

    public void DeleteNote(int id) => _notesController.DeleteNote(id);

    public void UnlinkNoteFromItem(int noteId, int linkedItemId, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType itemTagType, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType itemLinkedType) => _notesController.UnlinkNoteFromItem(noteId, linkedItemId, itemTagType, itemLinkedType);

    public TalleRex.EnterpriseServer.Base.Documentation.Notes.Note GetNoteById(int id) => _notesController.GetNoteById(id);

    public void UpdateNoteWithTags(int noteId, string note, bool isPrivate, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel[] selectedTags, int updatedBy, bool useInAIDecisionMaking) => _notesController.UpdateNoteWithTags(noteId, note, isPrivate, selectedTags, updatedBy, useInAIDecisionMaking);

    public void SetRequiresAuthorization(List<int> ids, bool required) => _notesController.SetRequiresAuthorization(ids, required);
}
