namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// A peer's level in a skillset (stored as int); request skills carry it by name, "NoKnowledge" when unset.
/// </summary>
public enum SkillLevel
{
    NoKnowledge,
    Beginner,
    Intermediate,
    Advanced,
    Expert
}
