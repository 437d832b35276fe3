/*
 * Holds a member id with its numeric distribution factor.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

public class SchedulingGroupMember
{
    public string ConnectWiseMemberId { get; set; }
    public double DistributionFactor { get; set; }
}
