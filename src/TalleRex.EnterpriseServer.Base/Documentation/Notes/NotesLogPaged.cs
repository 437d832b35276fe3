namespace TalleRex.EnterpriseServer.Base.Documentation.Notes;

/// <summary>
/// One page of a note's log with the total count.
/// </summary>
public class NotesLogPaged
{
    public int Count { get; set; }
    public NotesLog[] Items { get; set; }
}
