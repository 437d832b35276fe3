namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

    /// <summary>
    /// Actions of the WebPortal server's DocNotesController, called by the client through its proxy.
    /// </summary>
    public interface IDocNotesController
    {
        Task<TablePagedDataUi<DocNoteRow>> GetNotes(DocNoteTablePagedFilter filter);

        Task Delete(int id);

        Task Update(DocNoteEditionModel model);

        Task<int> Create(DocNoteEditionModel model);

        Task<DocNoteEditionModel> Get(int id);

        Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter);

        Task<AvailabilityStatus> GetAvailabilityStatus(int userId);

        Task SetNotesLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionTypeUi actionType, string initialContent);
    }
}
