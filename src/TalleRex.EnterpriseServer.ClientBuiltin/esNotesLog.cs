/*
 * Offers one awaitable query that pages the note log for a given noteId by running the synchronous
 * esNotesLogController call on the thread pool through Task.Run and returning its paged result
 * unchanged.
 */
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esNotesLog
    {

        private readonly TalleRex.EnterpriseServer.Controllers.esNotesLogController _base;

        public esNotesLog(
            INotesLogController notesLogController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esNotesLogController(
                notesLogController);
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesLogPaged> GetNotesLogPagedAsync(System.Int32 noteId, System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Filter, sort and paging values pass through unchecked. A fault in the controller
                // shows only when the returned task is awaited.
                return _base.GetNotesLogPaged(noteId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

    }
}
