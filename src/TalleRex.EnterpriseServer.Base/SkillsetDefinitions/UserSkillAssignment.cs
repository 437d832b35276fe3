namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A peer's level in one skillset, and the certification that granted it if any.
/// </summary>
public class UserSkillAssignment
{
    public string UserIdentifier { get; set; } = string.Empty;
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    public SkillLevel Level { get; set; }
    public SkillSourceType Source { get; set; }
    public int? CertificationId { get; set; }
    public string? CertificationName { get; set; }
    public bool IsCertificateOverrided { get; set; }
}
