namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Written from its callers: the location filter that ActiveUserDeleteService passes on as the
/// organization location id. All is -1, the id the server's other user lists pass to get users of
/// every location.
/// </summary>
public enum OrganizationLocationsUi
{
    All = -1,
}
