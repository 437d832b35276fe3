using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.Access;

namespace TalleRex.EnterpriseServer.Base.Documentation.Notes;

/// <summary>
/// A new note with its tags and access grants.
/// </summary>
public class AddNoteRequest
{
    public string Note { get; set; }
    public bool IsPrivate { get; set; }
    public int UserId { get; set; }
    public TagItemModel[] Tags { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public int CreatedBy { get; set; }
    public int UpdatedBy { get; set; }
    public bool UseInAIDecisionMaking { get; set; }
    public AccessItem[] AccessItems { get; set; }
}
