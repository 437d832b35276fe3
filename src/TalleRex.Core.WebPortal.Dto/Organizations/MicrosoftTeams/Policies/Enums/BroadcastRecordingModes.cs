namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -BroadcastRecordingMode (Set-CsTeamsMeetingBroadcastPolicy); Everyone is the live event editor's fallback, which it names.
/// </summary>
public enum BroadcastRecordingModes
{
    AlwaysEnabled,
    AlwaysDisabled,
    UserOverride,
    Everyone,
}
