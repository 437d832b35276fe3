namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// A list (document library) of a SharePoint site.
/// </summary>
public class SiteListOfSite
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string SiteUrl { get; set; }
    public string SiteTitle { get; set; }
}
