namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -ScreenSharingMode (Set-CsTeamsMeetingPolicy).
/// </summary>
public enum ScreenSharingModes
{
    EntireScreen,
    SingleApplication,
    Disabled,
}
