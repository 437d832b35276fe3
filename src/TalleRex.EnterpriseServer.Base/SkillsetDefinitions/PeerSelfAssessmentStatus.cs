namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// Whether a peer is tracked for / included in self-assessment, when they last did it, and how overdue they are.
/// </summary>
public class PeerSelfAssessmentStatus
{
    public int PeerId { get; set; }
    public bool IsTracked { get; set; }
    public bool IsIncluded { get; set; }
    public DateTime? LastSelfAssessmentDateUtc { get; set; }
    public bool IsOverdue { get; set; }
    public int? DaysOverdue { get; set; }
    public DateTime? TrackingStartedDateUtc { get; set; }
}
