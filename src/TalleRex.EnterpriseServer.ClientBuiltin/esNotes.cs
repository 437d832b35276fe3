/*
 * Exposes note listing, lookup, creation, editing, unlinking and authorization flags as awaitable
 * methods over one esNotesController built from the injected notes controller. Most methods push a
 * synchronous controller call onto the thread pool with Task.Run. The active-count and add-note
 * methods instead await the controller's own awaitable results directly. Array arguments are
 * passed on as arrays, except the id array for SetRequiresAuthorizationAsync, which is converted
 * to a list first.
 */
using System.Linq;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esNotes
    {

        private readonly TalleRex.EnterpriseServer.Controllers.esNotesController _base;

        public esNotes(
            INotesController notesController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esNotesController(
                notesController);
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged> GetNotesPagedAsync(System.Int32 userId, System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] tags, System.Boolean fillUserAccess = default)
        {
            // fillUserAccess is false when omitted, and tags reaches the controller as the same
            // array without conversion.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetNotesPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tags, fillUserAccess);
            });
        }

        public async System.Threading.Tasks.Task<System.Int32> GetActiveNotesCountByUserIdAsync(System.Int32 userId)
        {
            // There is no Task.Run here because the controller already returns something
            // awaitable. Its synchronous part runs on the caller's thread, and because this method
            // is async, an exception thrown before the controller's first await still comes back
            // through this method's task.
            return await _base.GetActiveNotesCountByUserId(userId);
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesPaged> GetRelatedNotesByTagsPagedAsync(System.Int32 userId, System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows, System.Int32 tagType, System.Int32 tagTypeId, System.Int32 linkedItemId, System.Int32 linkedItemType, System.Boolean fillUserAccess = default)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetRelatedNotesByTagsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tagType, tagTypeId, linkedItemId, linkedItemType, fillUserAccess);
            });
        }

        public async System.Threading.Tasks.Task<System.Int32> AddNoteAsync(TalleRex.EnterpriseServer.Base.Documentation.Notes.AddNoteRequest request)
        {
            // Awaited directly, like the count. The integer returned is whatever the controller's
            // task yields.
            return await _base.AddNote(request);
        }

        public async System.Threading.Tasks.Task DeleteNoteAsync(System.Int32 id)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.DeleteNote(id);
            });
        }

        public async System.Threading.Tasks.Task UnlinkNoteFromItemAsync(System.Int32 noteId, System.Int32 linkedItemId, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagType itemTagType, TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType itemLinkedType)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UnlinkNoteFromItem(noteId, linkedItemId, itemTagType, itemLinkedType);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Documentation.Notes.Note> GetNoteByIdAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetNoteById(id);
            });
        }

        public async System.Threading.Tasks.Task UpdateNoteWithTagsAsync(System.Int32 noteId, System.String note, System.Boolean isPrivate, TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel[] selectedTags, System.Int32 updatedBy, System.Boolean useInAIDecisionMaking = default)
        {
            // useInAIDecisionMaking is false when omitted. selectedTags is forwarded as an array,
            // and the task only reports completion or failure.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UpdateNoteWithTags(noteId, note, isPrivate, selectedTags, updatedBy, useInAIDecisionMaking);
            });
        }

        public async System.Threading.Tasks.Task SetRequiresAuthorizationAsync(System.Int32[] ids, System.Boolean required)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // ToList runs inside the task. A null ids array throws ArgumentNullException
                // there, and an empty array passes as an empty list.
                _base.SetRequiresAuthorization(ids.ToList(), required);
            });
        }

    }
}
