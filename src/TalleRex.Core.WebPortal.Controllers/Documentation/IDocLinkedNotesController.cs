namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

    /// <summary>
    /// Actions of the WebPortal server's DocLinkedNotesController, called by the client through its proxy.
    /// </summary>
    public interface IDocLinkedNotesController
    {
        Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter);

        Task LinkNotes(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] notes);

        Task UnlinkNote(int userId, int linkedItemId, DocTagType linkedItemType, int noteId);
    }
}
