using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The billing services outside the panel that the store asks: the payment gateways (Authorize.Net and Wells Fargo
/// credentials) and the tax service (TaxJar). Neither is reachable from here.
/// </summary>
public interface IBillingHosts
{
    /// <summary>Whether the gateway accepts the API login and transaction key in the environment (PRODUCTION or SANDBOX).</summary>
    bool VerifyGatewayCredentials(string apiLoginId, string transactionKey, string environment);

    /// <summary>Whether the Wells Fargo API accepts the company's consumer key, secret and certificate.</summary>
    bool VerifyWellsFargo(WellsFargoCredentials credentials, WellsFargoEnvironment environment);

    /// <summary>The address as the tax service corrects it; null where the token or the address is refused.</summary>
    TaxJarAddress? ValidateTaxAddress(string apiToken, TaxJarAddress address);

    /// <summary>The product tax categories the tax service offers to the token's account.</summary>
    TaxJarCategory[] TaxCategories(string apiToken);
}

/// <summary>
/// The stand-in for both hosts: a billing service that can't be reached accepts nothing, so credentials and
/// addresses are refused and no tax category is offered. A test that needs another answer passes its own
/// <see cref="IBillingHosts"/> to the store.
/// </summary>
public class BillingHosts : IBillingHosts
{
    public bool VerifyGatewayCredentials(string apiLoginId, string transactionKey, string environment) => false;

    public bool VerifyWellsFargo(WellsFargoCredentials credentials, WellsFargoEnvironment environment) => false;

    public TaxJarAddress? ValidateTaxAddress(string apiToken, TaxJarAddress address) => null;

    public TaxJarCategory[] TaxCategories(string apiToken) => [];
}
