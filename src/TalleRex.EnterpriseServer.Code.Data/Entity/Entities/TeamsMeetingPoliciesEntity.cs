/*
 * Maps the meeting policy of a Teams user plan as one wide row: boolean permissions for meetings,
 * sharing, recording and lobby behaviour, string modes for audio, video, screen sharing, presenter
 * role, admission, captions and chat, and an integer bitrate. The row links to its plan through
 * TeamsUserPlanId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The unique index allows one meeting policy per plan; a second row for the same
    /// TeamsUserPlanId fails in the database.
    /// </summary>
    [Index("TeamsUserPlanId", Name = "AK_TeamsMeetingPolicies", IsUnique = true)]
    [Table("TeamsMeetingPolicies")]
    public class TeamsMeetingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool AllowMeetNow { get; set; }

        public bool AllowOutlookAddIn { get; set; }

        public bool AllowChannelMeetingScheduling { get; set; }

        public bool AllowPrivateMeetingScheduling { get; set; }

        public bool AllowTranscription { get; set; }

        public bool AllowCloudRecording { get; set; }

        /// <summary>
        /// Every mode column here is a string capped at 50 characters, so the database accepts any
        /// text that fits.
        /// </summary>
        [StringLength(50)]
        public string IPAudioMode { get; set; }

        [StringLength(50)]
        public string IPVideoMode { get; set; }

        public bool AllowIPVideo { get; set; }

        public bool AllowNDIStreaming { get; set; }

        public int MediaBitRateKb { get; set; }

        [StringLength(50)]
        public string ScreenSharingMode { get; set; }

        public bool AllowParticipantGiveRequestControl { get; set; }

        public bool AllowExternalParticipantGiveRequestControl { get; set; }

        public bool AllowPowerPointSharing { get; set; }

        public bool AllowWhiteboard { get; set; }

        public bool AllowSharedNotes { get; set; }

        public bool AllowAnonymousUsersToStartMeeting { get; set; }

        [StringLength(50)]
        public string DesignatedPresenterRoleMode { get; set; }

        [StringLength(50)]
        public string AutoAdmittedUsers { get; set; }

        public bool AllowPSTNUsersToBypassLobby { get; set; }

        public bool AllowPrivateMeetNow { get; set; }

        [StringLength(50)]
        public string LiveCaptionsEnabledType { get; set; }

        [StringLength(50)]
        public string MeetingChatEnabledType { get; set; }

        public int TeamsUserPlanId { get; set; }

        /// <summary>
        /// Kept as a separate flag beside the explicit settings, not derived from them.
        /// </summary>
        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsMeetingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
