namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A permission of a user on a SharePoint site list.
/// </summary>
public class SiteListPermission
{
    public SiteListOfSite SiteList { get; set; }
    public RoleDefinition Permission { get; set; }
    public string UserPrincipalName { get; set; }
}
