#nullable disable
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The domain's e-mail filtering on its space's email security service, as the domain pages switch it: on or off, the
/// route whose host takes the filtered mail, and the domain user's e-mail, contact and password (kept when it is switched
/// off, so that switching it on again reuses them).
/// </summary>
public partial class DomainsEntity
{
    public bool EmailSecurity { get; set; }
    public int? EmailSecurityRouteId { get; set; }
    public string EmailSecurityEmail { get; set; }
    public string EmailSecurityAdminContact { get; set; }
    public string EmailSecurityPassword { get; set; }
}
