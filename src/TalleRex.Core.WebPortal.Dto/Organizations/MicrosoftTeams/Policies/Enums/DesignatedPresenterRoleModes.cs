namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -DesignatedPresenterRoleMode (Set-CsTeamsMeetingPolicy).
/// </summary>
public enum DesignatedPresenterRoleModes
{
    EveryoneUserOverride,
    EveryoneInCompanyUserOverride,
    EveryoneInSameAndFederatedCompanyUserOverride,
    OrganizerOnlyUserOverride,
}
