/*
 * Describes a certification whose text fields default to empty, with an optional minimum quantity
 * and a skillset assignment array that starts empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class CertificationUi
{
    /// <summary>
    /// The immutable identifier
    /// </summary>
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public int? MinimumQuantity { get; set; }
    public CertificationSkillsetAssignmentUi[] SkillsetAssignments { get; set; } = Array.Empty<CertificationSkillsetAssignmentUi>();
}
