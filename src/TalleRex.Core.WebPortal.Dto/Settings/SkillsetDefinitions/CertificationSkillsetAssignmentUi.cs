/*
 * Links a certification to a skillset definition and the level it grants, which is Beginner unless
 * set; the name defaults to empty, not null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class CertificationSkillsetAssignmentUi
{
    public int CertificationSkillsetAssignmentId { get; set; }

    /// <summary>
    /// The immutable identifier
    /// </summary>
    public int CertificationId { get; set; }
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    public SkillLevelUi GrantedSkillLevel { get; set; } = SkillLevelUi.Beginner;
}
