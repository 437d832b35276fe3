namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// What a peer sees when assessing themselves: the definitions and certifications, and their current skills.
/// </summary>
public class SkillsetSelfAssessment
{
    public SkillsetDefinitionLite[] SkillsetDefinitions { get; set; } = Array.Empty<SkillsetDefinitionLite>();
    public Certification[] Certifications { get; set; } = Array.Empty<Certification>();
    public UserSkillAssignment[] CurrentSkills { get; set; } = Array.Empty<UserSkillAssignment>();
    public List<int> CurrentCertificationIds { get; set; } = new List<int>();
    public bool ProofUploadAvailable { get; set; }
    public bool IsConnectWiseMember { get; set; }
    public int Version { get; set; }
}
