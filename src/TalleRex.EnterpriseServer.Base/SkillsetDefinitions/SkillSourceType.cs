namespace TalleRex.EnterpriseServer.Base.SkillsetDefinitions;

/// <summary>
/// Where a skill assignment came from (stored as int): set by hand, granted by a certification, or from ConnectWise.
/// </summary>
public enum SkillSourceType
{
    Manual,
    Certification,
    ConnectWise
}
