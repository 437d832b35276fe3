/*
 * Property-only holders for two dropdown item shapes and for an OAuth authorization code with its
 * error text, with no logic in any of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;

public class AzureResourceDropdownItem
{
    public string Id { get; set; }

    public string Name { get; set; }
}

public class DestinationOrgDropdownItem
{
    public int OrgItemId { get; set; }

    public string Name { get; set; } = string.Empty;
}

public class GoogleApiOAuthData
{
    public string AuthorizationCode { get; set; }

    public string Error { get; set; }
}
