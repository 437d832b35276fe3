/*
 * Extends a skillset definition with one optional description for each of four levels, from
 * beginner to expert.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class SkillsetDefinitionSettingsUiExt : SkillsetDefinitionSettingsUi
{
    public string? BeginnerDescription { get; set; }
    public string? IntermediateDescription { get; set; }
    public string? AdvancedDescription { get; set; }
    public string? ExpertDescription { get; set; }
}
