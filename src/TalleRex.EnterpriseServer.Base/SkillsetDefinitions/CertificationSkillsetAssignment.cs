namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// The skillset level a certification grants.
/// </summary>
public class CertificationSkillsetAssignment
{
    public int CertificationSkillsetAssignmentId { get; set; }
    public int CertificationId { get; set; }
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    public SkillLevel GrantedSkillLevel { get; set; } = SkillLevel.Beginner;
}
