namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// An address that TaxJar computes taxes for.
/// </summary>
public class TaxJarAddress
{
    public int Id { get; set; }
    public string Street { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
}
