namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A certification held by a peer: when it was assigned/earned, its proof and review, and its expiration (with any override).
/// </summary>
public class UserCertificationAssignment
{
    public string UserIdentifier { get; set; } = string.Empty;
    public int CertificationId { get; set; }
    public string CertificationName { get; set; } = string.Empty;
    public string? CertificationCode { get; set; }
    public CertificationSkillsetAssignment[] SkillsetAssignments { get; set; } = Array.Empty<CertificationSkillsetAssignment>();
    public DateTime AssignedDate { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime DateModifiedUtc { get; set; }
    public SkillLevel GrantedSkillLevel { get; set; }
    public int? DeletedWithPeerId { get; set; }
    public DateTime? EarnedDate { get; set; }
    public int? DurabilityTierDays { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsSelfEarned { get; set; }
    public string? ProofType { get; set; }
    public string? ProofReference { get; set; }
    public string? ReviewStatus { get; set; }
    public DateTime? ExpirationOverrideDate { get; set; }
    public string? ExpirationOverrideBy { get; set; }
    public string? ExpirationOverrideReason { get; set; }
    public DateTime? ExpirationOverrideDateUtc { get; set; }
}
