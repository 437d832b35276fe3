namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A skillset definition with what each level means.
/// </summary>
public class SkillsetDefinitionExt : SkillsetDefinitionLite
{
    public string? BeginnerDescription { get; set; }
    public string? IntermediateDescription { get; set; }
    public string? AdvancedDescription { get; set; }
    public string? ExpertDescription { get; set; }
}
