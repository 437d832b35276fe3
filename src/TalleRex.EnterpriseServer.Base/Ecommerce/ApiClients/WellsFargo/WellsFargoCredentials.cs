namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The credentials of the Wells Fargo API, as the portal's gateway settings check sends them.
/// </summary>
public class WellsFargoCredentials
{
    public string CertificateThumbprint { get; set; }
    public string CompanyId { get; set; }
    public string ConsumerKey { get; set; }
    public string ConsumerSecret { get; set; }
}
