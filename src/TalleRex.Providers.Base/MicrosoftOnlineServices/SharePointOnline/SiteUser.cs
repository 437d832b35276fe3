namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A user of a SharePoint Online site, identified by its LoginName.
/// </summary>
public class SiteUser
{
    public string LoginName { get; set; }
    public string UserPrincipalName { get; set; }
    public string Title { get; set; }
    public string Email { get; set; }
    public bool IsSiteAdmin { get; set; }
    public int Id { get; set; }
    public string TypeId { get; set; }
}
