using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esNotesLog: holds the services that esNotesLog hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esNotesLogController
{
    private readonly INotesLogController _notesLogController;

    public esNotesLogController(INotesLogController notesLogController)
    {
        _notesLogController = notesLogController;
    }

    public TalleRex.EnterpriseServer.Base.Documentation.Notes.NotesLogPaged GetNotesLogPaged(int noteId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _notesLogController.GetNotesLogPaged(noteId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
}
