/*
 * Holds check-in policy settings as a plain object derived from PolicyUiBase; its administrator
 * and authorizer lists start as empty int arrays, the work week starts on Monday with a start time
 * of TimeSpan.Zero, and its strings start out null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class CheckInPolicyUi : PolicyUiBase
{
    public bool PolicyEnabled { get; set; }
    /// <summary>
    /// Typed as DateTimeOffset rather than a duration and left uninitialized, so it starts as the
    /// default DateTimeOffset value.
    /// </summary>
    public DateTimeOffset MaxTimePerDay { get; set; }
    public int[] Administrators { get; set; } = Array.Empty<int>();
    public int[] Authorizers { get; set; } = Array.Empty<int>();
    public string LunchScheduleType { get; set; }
    public string VacationScheduleType { get; set; }
    public string PersonalTimeChargeCode { get; set; }
    public string PersonalTimeWorkType { get; set; }
    public DayOfWeek WorkWeekStartsOn { get; set; } = DayOfWeek.Monday;
    public TimeSpan WorkWeekStartTime { get; set; } = TimeSpan.Zero;
    public int MinUtilizationRate { get; set; }
    public string NotificationRecipients { get; set; }
    public bool EnableCheckOutReminder { get; set; }
    public bool EnableMissedCheckInNotification { get; set; }
    public bool AllowEmojiReactionAsResponse { get; set; } = true;
    /// <summary>
    /// The wait time is an int count of minutes defaulting to 30, while the escalation delay below
    /// is a TimeSpan defaulting to 15 minutes despite its Minutes suffix.
    /// </summary>
    public int CheckInReminderResponseWaitTimeMinutes { get; set; } = 30;
    public TimeSpan EscalationDelayMinutes { get; set; } = TimeSpan.FromMinutes(15);
    public int[] TelriVanEscalationAuthorizers { get; set; } = Array.Empty<int>();
    public int[] PtoAuthorizers { get; set; } = Array.Empty<int>();
}
