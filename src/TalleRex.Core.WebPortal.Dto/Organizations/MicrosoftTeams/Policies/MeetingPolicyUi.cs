/*
 * Meeting policy for Teams. Every flag starts false except AllowMeetNow, which starts true. Media
 * bit rate starts at 5000, and audio, video, sharing and presenter modes are held as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class MeetingPolicyUi : TeamsPolicyBase
    {
        public bool AllowOutlookAddIn { get; set; }

        /// <summary>
        /// Defaults to true, unlike the other flags, so a fresh policy allows Meet Now.
        /// </summary>
        public bool AllowMeetNow { get; set; } = true;
        public bool AllowChannelMeetingScheduling { get; set; }
        public bool AllowPrivateMeetingScheduling { get; set; }
        public bool AllowTranscription { get; set; }
        public bool AllowCloudRecording { get; set; }

        /// <summary>
        /// Starts at 5000; the name gives its unit as kilobits.
        /// </summary>
        public int MediaBitRateKb { get; set; } = 5000;

        public string IPAudioMode { get; set; }
        public string IPVideoMode { get; set; }
        public bool AllowIPVideo { get; set; }
        public bool AllowNdiStreaming { get; set; }

        public string ScreenSharingMode { get; set; }

        public bool AllowParticipantGiveRequestControl { get; set; }
        public bool AllowExternalParticipantGiveRequestControl { get; set; }
        public bool AllowPowerPointSharing { get; set; }
        public bool AllowWhiteboard { get; set; }
        public bool AllowSharedNotes { get; set; }
        public bool AllowAnonymousUsersToStartMeeting { get; set; }
        public string DesignatedPresenterRoleMode { get; set; }
        public bool AllowPSTNUsersToBypassLobby { get; set; }
        public bool AllowPrivateMeetNow { get; set; }
        public string AutoAdmittedUsers { get; set; }
        public string LiveCaptionsEnabledType { get; set; }
        public string MeetingChatEnabledType { get; set; }
    }
}
