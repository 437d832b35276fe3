/*
 * Top-level organization page tabs, from the organization itself through security.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations;

public enum OrganizationTabs
{
    Organization, Azure, Microsoft365, Exchange, ExchangeOnline,
    SharePointOnline, MicrosoftTeams, CloudFolders,
    RDS, Devices, Backups, Security
}
