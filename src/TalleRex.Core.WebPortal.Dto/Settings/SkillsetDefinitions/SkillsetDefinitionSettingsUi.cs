namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

/// <summary>
/// A skillset's identity and text; Name and Description may be null.
/// </summary>
public class SkillsetDefinitionSettingsUi
{
    /// <summary>
    /// Should be used as immutable identifier.
    /// </summary>
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
}
