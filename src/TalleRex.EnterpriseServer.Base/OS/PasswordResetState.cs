namespace TalleRex.EnterpriseServer.Base.OS;

/// <summary>
/// A pending password reset of an account: where and when the user is reminded, and how many
/// reminders went out.
/// </summary>
public class PasswordResetState
{
    public int AccountId { get; set; }
    public DateTime NotifyAfter { get; set; }
    public string RestoreType { get; set; }
    public string Address { get; set; }
    public string ResetReason { get; set; }
    public int NumberOfReminders { get; set; }
    public DateTime? LastReminderTime { get; set; }
}
