namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// A list or library of a site (its content), identified by the list's Guid.
/// </summary>
public class SharePointOnlineSiteConent
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public int ItemCount { get; set; }
    public DateTime Modified { get; set; }
}
