namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Meeting policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class MeetingPolicy : TeamsPolicyBase
{
    public bool AllowOutlookAddIn { get; set; }
    public bool AllowMeetNow { get; set; } = true;
    public bool AllowChannelMeetingScheduling { get; set; }
    public bool AllowPrivateMeetingScheduling { get; set; }
    public bool AllowTranscription { get; set; }
    public bool AllowCloudRecording { get; set; }
    public int MediaBitRateKb { get; set; } = 5000;
    public string IPAudioMode { get; set; }
    public string IPVideoMode { get; set; }
    public bool AllowIPVideo { get; set; }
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
    public bool AllowNDIStreaming { get; set; }
    public string AutoAdmittedUsers { get; set; }
    public string LiveCaptionsEnabledType { get; set; }
    public string MeetingChatEnabledType { get; set; }
}
