namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -NotificationMode (Set-CsTeamsEmergencyCallingPolicy); the editor asks for a notification group while the first (NotificationOnly) is chosen.
/// </summary>
public enum NotificationModes
{
    NotificationOnly,
    ConferenceMuted,
    ConferenceUnMuted,
}
