namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A peer with all their skill assignments and the count per level.
/// </summary>
public class UserSkills
{
    public string Identifier { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public UserSkillAssignment[] Skills { get; set; } = Array.Empty<UserSkillAssignment>();
    public string SkillsSummary { get; set; } = string.Empty;
    public int BeginnerCount { get; set; }
    public int IntermediateCount { get; set; }
    public int AdvancedCount { get; set; }
    public int ExpertCount { get; set; }
    public int Version { get; set; }
}
