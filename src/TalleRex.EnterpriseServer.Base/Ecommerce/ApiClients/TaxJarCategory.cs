namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A TaxJar product tax category.
/// </summary>
public class TaxJarCategory
{
    public string Name { get; set; }
    public string ProductTaxCode { get; set; }
}
