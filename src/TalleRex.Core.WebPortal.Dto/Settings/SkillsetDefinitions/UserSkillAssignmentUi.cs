/*
 * Holds a user's skill at a level from a source, optionally tied to a certification with an
 * override flag, plus a per-user model listing those skills with a summary and per-level counts.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class UserSkillAssignmentUi
{
    public string UserIdentifier { get; set; } = string.Empty;
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    public SkillLevelUi Level { get; set; }
    public SkillSourceTypeUi Source { get; set; }
    public int? CertificationId { get; set; }
    public string? CertificationName { get; set; }
    public bool IsCertificateOverrided { get; set; } = false;
}

public class UserSkillsModel
{
    public string Identifier { get; set; } = string.Empty;

    public string Email { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;

    public UserSkillAssignmentUi[] Skills { get; set; } = Array.Empty<UserSkillAssignmentUi>();

    public string SkillsSummary { get; set; } = string.Empty;

    /// <summary>
    /// The four counts are plain settable values, not computed from Skills, so whoever fills the
    /// model must keep them in step.
    /// </summary>
    public int BeginnerCount { get; set; }
    public int IntermediateCount { get; set; }
    public int AdvancedCount { get; set; }
    public int ExpertCount { get; set; }
}
