namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A certification peers can hold, with the skillset levels it grants.
/// </summary>
public class Certification
{
    public int CertificationId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public int? MinimumQuantity { get; set; }
    public CertificationSkillsetAssignment[] SkillsetAssignments { get; set; } = Array.Empty<CertificationSkillsetAssignment>();
    public DateTime DateCreatedUtc { get; set; }
    public DateTime DateModifiedUtc { get; set; }
    public DateTime? DeleteOnUtc { get; set; }
    public int Ordinal { get; set; }
    public bool ProofRequired { get; set; }
    public string? ExternalEntityId { get; set; }
    public bool AllowSelfDeclaration { get; set; }
}
