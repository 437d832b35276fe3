namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A list or library of a SharePoint Online site, as the site's contents show it.
/// </summary>
public class SiteList
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public int ItemCount { get; set; }
    public DateTime Modified { get; set; }
}
