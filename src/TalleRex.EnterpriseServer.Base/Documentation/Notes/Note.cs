using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.Notes;

/// <summary>
/// A documentation note.
/// </summary>
public class Note
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string NoteText { get; set; }
    public bool IsPrivate { get; set; }
    public TagItemModel[] TagItemModels { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public string CreatedByUsername { get; set; }
    public string UpdatedByUsername { get; set; }
    public bool UseInAIDecisionMaking { get; set; }
}
