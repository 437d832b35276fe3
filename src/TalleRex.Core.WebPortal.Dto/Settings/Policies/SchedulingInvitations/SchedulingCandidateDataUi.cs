/*
 * Pairs a scheduling-group member with an open-ticket count and four float scores; the member id
 * starts empty and DistributionFactor is a double.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public class SchedulingCandidateDataUi
    {
        public SchedulingGroupMemberDataUi? Member { get; set; }
        public int OpenTickets { get; set; }
        public float SkillScore { get; set; }
        public float AvailabilityScore { get; set; }
        public float WorkloadScore { get; set; }
        /// <summary>
        /// Stored beside the three component scores; this class does not compute it from them.
        /// </summary>
        public float TotalScore { get; set; }
    }

    public class SchedulingGroupMemberDataUi
    {
        public string ConnectWiseMemberId { get; set; } = string.Empty;
        public double DistributionFactor { get; set; }
    }
}
