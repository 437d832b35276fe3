namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// A Teams user plan: one instance of every Teams policy type, applied together to the users of the plan.
/// </summary>
public class TeamsUserPlan
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int CustomerId { get; set; }
    public TeamsUserPlanType PlanType { get; set; }
    public string PlanName { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
    public bool IsReadOnly { get; set; }
    public MeetingPolicy MeetingPolicy { get; set; } = new MeetingPolicy();
    public MessagingPolicy MessagingPolicy { get; set; } = new MessagingPolicy();
    public MeetingBroadcastPolicy MeetingBroadcastPolicy { get; set; } = new MeetingBroadcastPolicy();
    public CallParkPolicy CallParkPolicy { get; set; } = new CallParkPolicy();
    public CallingPolicy CallingPolicy { get; set; } = new CallingPolicy();
    public CallerIdPolicy CallerIdPolicy { get; set; } = new CallerIdPolicy();
    public ChannelsPolicy ChannelsPolicy { get; set; } = new ChannelsPolicy();
    public UpdateManagementPolicy UpdateManagementPolicy { get; set; } = new UpdateManagementPolicy();
    public EmergencyCallingPolicy EmergencyCallingPolicy { get; set; } = new EmergencyCallingPolicy();
    public DialPlan DialPlan { get; set; } = new DialPlan();
    public OnlineVoiceRoutingPolicy OnlineVoiceRoutingPolicy { get; set; } = new OnlineVoiceRoutingPolicy();
    public EmergencyCallRoutingPolicy EmergencyCallRoutingPolicy { get; set; } = new EmergencyCallRoutingPolicy();
}
