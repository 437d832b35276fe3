namespace TalleRex.EnterpriseServer.Base.Documentation.Notes;

/// <summary>
/// One page of notes with the total count.
/// </summary>
public class NotesPaged
{
    public int Count { get; set; }
    public Note[] Items { get; set; }
}
