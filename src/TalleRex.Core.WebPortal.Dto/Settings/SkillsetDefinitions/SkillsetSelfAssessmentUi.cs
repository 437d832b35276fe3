/*
 * Bundles what a self-assessment needs: definitions, certifications, current skills and current
 * certification ids, all empty rather than null by default, plus proof-upload and membership
 * flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class SkillsetSelfAssessmentUi
{
    public SkillsetDefinitionSettingsUi[] SkillsetDefinitions { get; set; } = Array.Empty<SkillsetDefinitionSettingsUi>();

    public CertificationUi[] Certifications { get; set; } = Array.Empty<CertificationUi>();

    public UserSkillAssignmentUi[] CurrentSkills { get; set; } = Array.Empty<UserSkillAssignmentUi>();
    public List<int> CurrentCertificationIds { get; set; } = new();
    public bool ProofUploadAvailable { get; set; }
    public bool IsConnectWiseMember { get; set; }
}
