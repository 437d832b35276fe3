namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -MeetingChatEnabledType (Set-CsTeamsMeetingPolicy).
/// </summary>
public enum MeetingChatEnabledTypes
{
    Enabled,
    Disabled,
    EnabledExceptAnonymous,
}
