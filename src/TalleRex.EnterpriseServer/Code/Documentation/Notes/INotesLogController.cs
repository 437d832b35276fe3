using TalleRex.EnterpriseServer.Base.Documentation.Notes;

namespace TalleRex.EnterpriseServer.Code.Documentation.Notes;

/// <summary>
/// Service that esNotesLogController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface INotesLogController
{
    TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesLogPaged GetNotesLogPaged(int noteId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
}
