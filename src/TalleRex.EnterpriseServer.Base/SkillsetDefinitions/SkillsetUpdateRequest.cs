namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A peer's request to change their skills/certifications, and its decision (Status "Pending" until approved or rejected).
/// </summary>
public class SkillsetUpdateRequest
{
    public int Id { get; set; }
    public int PeerId { get; set; }
    public string PeerName { get; set; } = string.Empty;
    public string PeerEmail { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public string? DecisionComment { get; set; }
    public int? DecidedByPeerId { get; set; }
    public string? DecidedByName { get; set; }
    public DateTime? DecisionDateUtc { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime DateModifiedUtc { get; set; }
    public string? PeerBriefing { get; set; }
    public List<SkillsetUpdateRequestSkill> Skills { get; set; } = new List<SkillsetUpdateRequestSkill>();
    public List<int> CertificationIds { get; set; } = new List<int>();
}
