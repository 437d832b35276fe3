namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A group that new users of an organization are added to besides their default groups.
/// </summary>
public class AdditionalGroup
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
}
