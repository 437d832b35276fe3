/*
 * Row form of a note that implements IDocumentation; unlike DocNoteEditionModel it keeps tags in a
 * List and uses non-nullable dates.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Notes;

public class DocNoteRow : IDocumentation
{
    public int Id { get; set; }

    public string Note { get; set; } = "";

    public List<DocTag> Tags { get; set; } = new();

    public DateTime CreatedDate { get; set; }

    public DateTime UpdatedDate { get; set; }

    public bool IsAuthorizationRequired { get; set; }

    public DocRowAccessType Access { get; set; }

    public bool UseInAIDecisionMaking { get; set; }
}
