namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// One skill level change asked for in a skillset update request.
/// </summary>
public class SkillsetUpdateRequestSkill
{
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    public SkillLevel SkillLevel { get; set; }
}
