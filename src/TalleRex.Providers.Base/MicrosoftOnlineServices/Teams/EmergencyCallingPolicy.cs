namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Emergency Calling policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class EmergencyCallingPolicy : TeamsPolicyBase
{
    public string NotificationGroup { get; set; }
    public string NotificationDialOutNumber { get; set; }
    public string NotificationMode { get; set; }
    public string TeamsUserPlanUserModel { get; set; }

    /// <summary>
    /// A policy can be set only with somewhere to send the emergency call notification: a notification
    /// group or a dial-out number (or both).
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrWhiteSpace(NotificationGroup) || !string.IsNullOrWhiteSpace(NotificationDialOutNumber);
    }
}
