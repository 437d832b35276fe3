namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -AutoAdmittedUsers (Set-CsTeamsMeetingPolicy).
/// </summary>
public enum AutoAdmittedUsersList
{
    EveryoneInCompany,
    EveryoneInSameAndFederatedCompany,
    EveryoneInCompanyExcludingGuests,
    OrganizerOnly,
    InvitedUsers,
    Everyone,
}
