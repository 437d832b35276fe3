/*
 * Teams user plan that bundles twelve policies. Each policy starts as a new empty instance, so
 * none is null on construction. Each policy's own TeamsUserPlan reference is not set here; callers
 * must link it if they need it.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams
{
    public sealed class TeamsUserPlanUi
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int CustomerId { get; set; }
        public TeamsUserPlanTypeUi PlanType { get; set; }
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string PlanName { get; set; } = string.Empty;
        public bool IsDefault { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Each policy gets its own new instance, so changing one plan never changes another plan's
        /// policies.
        /// </summary>
        public MeetingPolicyUi MeetingPolicy { get; set; } = new MeetingPolicyUi();
        public MessagingPolicyUi MessagingPolicy { get; set; } = new MessagingPolicyUi();
        public MeetingBroadcastPolicyUi MeetingBroadcastPolicy { get; set; } = new MeetingBroadcastPolicyUi();
        public CallParkPolicyUi CallParkPolicy { get; set; } = new CallParkPolicyUi();
        public CallingPolicyUi CallingPolicy { get; set; } = new CallingPolicyUi();
        public CallerIdPolicyUi CallerIdPolicy { get; set; } = new CallerIdPolicyUi();
        public ChannelsPolicyUi ChannelsPolicy { get; set; } = new ChannelsPolicyUi();
        public UpdateManagementPolicyUi UpdateManagementPolicy { get; set; } = new UpdateManagementPolicyUi();
        public EmergencyCallingPolicyUi EmergencyCallingPolicy { get; set; } = new EmergencyCallingPolicyUi();
        public DialPlanUi DialPlan { get; set; } = new DialPlanUi();
        public OnlineVoiceRoutingPolicyUi OnlineVoiceRoutingPolicy { get; set; } = new OnlineVoiceRoutingPolicyUi();
        public EmergencyCallRoutingPolicyUi EmergencyCallRoutingPolicy { get; set; } = new EmergencyCallRoutingPolicyUi();
    }
}
