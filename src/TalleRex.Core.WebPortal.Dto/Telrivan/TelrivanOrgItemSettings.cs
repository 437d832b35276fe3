/*
 * Carries one organization's Telrivan settings: bot install and status flags, installed versus
 * latest version with an update flag, and options for installing or granting consent for all or
 * new users.
 */
namespace TalleRex.Core.WebPortal.Dto.Telrivan
{
	  public class TelrivanOrgItemSettings
	  {
		    public int OrgId { get; set; }
		    public string? OrganizationName { get; set; }
		    public bool IsBotInstalled { get; set; }
		    public bool IsStatusUnavailable { get; set; }
		    public string? InstalledVersion { get; set; }
		    public string? LatestVersion { get; set; }
		    public bool NeedUpdate { get; set; }
		    public bool InstallTelrivanForAllUsers { get; set; }
		    public bool ConsentTelrivanAppForAllUsers { get; set; }
		    public bool InstallTelrivanForNewUsers { get; set; }
	  }
}
