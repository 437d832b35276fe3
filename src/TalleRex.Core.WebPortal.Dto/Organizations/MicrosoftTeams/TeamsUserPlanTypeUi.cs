namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum TeamsUserPlanTypeUi
{
    MyLicense,
    Customer,
    BRILALIN,
    General,
    OrganizationDefault,
    OrganizationLimit,
}
