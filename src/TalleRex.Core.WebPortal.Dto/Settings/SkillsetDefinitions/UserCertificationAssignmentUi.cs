/*
 * Records a certification held by a user identifier, with its assigned date, an optional code and
 * skillset assignments that start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class UserCertificationAssignmentUi
{
    public string UserIdentifier { get; set; } = string.Empty;
    public int CertificationId { get; set; }
    public string CertificationName { get; set; } = string.Empty;
    public CertificationSkillsetAssignmentUi[] SkillsetAssignments { get; set; } = Array.Empty<CertificationSkillsetAssignmentUi>();

    public string? CertificationCode { get; set; }
    public DateTime AssignedDate { get; set; }
}
