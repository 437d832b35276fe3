namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A skillset definition's id, name and description.
/// </summary>
public class SkillsetDefinitionLite
{
    public int SkillsetDefinitionId { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
}
