/*
 * Broadcast meeting policy: two allow flags plus visibility and recording modes held as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class MeetingBroadcastPolicyUi : TeamsPolicyBase
    {
        public bool AllowBroadcastScheduling { get; set; }
        public bool AllowBroadcastTranscription { get; set; }
        public string BroadcastAttendeeVisibilityMode { get; set; }
        public string BroadcastRecordingMode { get; set; }
    }
}
