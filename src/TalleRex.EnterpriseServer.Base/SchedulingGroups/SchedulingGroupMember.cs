namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// A ConnectWise member of a scheduling group with the share of tickets routed to them.
/// </summary>
public class SchedulingGroupMember
{
    public string ConnectWiseMemberId { get; set; }
    public double DistributionFactor { get; set; }
}
