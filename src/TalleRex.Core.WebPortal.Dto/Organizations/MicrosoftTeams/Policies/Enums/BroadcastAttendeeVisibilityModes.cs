namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -BroadcastAttendeeVisibilityMode (Set-CsTeamsMeetingBroadcastPolicy); the live event editor falls back to Everyone.
/// </summary>
public enum BroadcastAttendeeVisibilityModes
{
    Everyone,
    EveryoneInCompany,
    InvitedUsersInCompany,
    EveryoneInCompanyAndExternal,
    InvitedUsersInCompanyAndExternal,
}
