namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Meeting Broadcast policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class MeetingBroadcastPolicy : TeamsPolicyBase
{
    public bool AllowBroadcastScheduling { get; set; }
    public bool AllowBroadcastTranscription { get; set; }
    public string BroadcastAttendeeVisibilityMode { get; set; }
    public string BroadcastRecordingMode { get; set; }
}
