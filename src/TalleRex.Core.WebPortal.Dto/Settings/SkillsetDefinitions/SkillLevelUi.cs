namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum SkillLevelUi
{
    None,
    Beginner,
    Intermediate,
    Advanced,
    Expert,
}
