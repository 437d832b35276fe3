/*
 * Links a domain id to a web site id and the site's name, which may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DomainWebSiteUi
{
    public int         DomainId    { get; set; }
    public int         WebSiteId   { get; set; }
    public string?     WebSiteName { get; set; }
}
