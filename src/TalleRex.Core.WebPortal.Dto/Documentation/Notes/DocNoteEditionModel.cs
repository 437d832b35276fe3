/*
 * Editable note with tags, per-user access entries, an authorization flag and audit fields for who
 * created and last updated it; Note is required through LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Notes;

public class DocNoteEditionModel
{
    public int Id { get; set; }

    public int UserId { get; set; }

    [LocRequired]
    public string Note { get; set; } = string.Empty;

    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();

    public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();

    public bool IsAuthorizationRequired { get; set; }

    public string? CreatedByUsername { get; set; }

    public DateTime? CreatedDate { get; set; }

    public DateTime? UpdatedDate { get; set; }

    public string? UpdatedByUsername { get; set; }

    /// <summary>
    /// The same UseInAIDecisionMaking flag also appears on DocNoteRow, so the edit model and the
    /// row carry it alike.
    /// </summary>
    public bool UseInAIDecisionMaking { get; set; }
}
