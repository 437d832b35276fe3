using global::System.Data;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The Wells Fargo payment API: checking the credentials a customer gives or has stored.
/// </summary>
public interface IWellsFargoController
{
    WellsFargoResultObject HelloWellsFargoWithStoredSecret(int userId, WellsFargoCredentials credentials, WellsFargoEnvironment environment);
    WellsFargoResultObject HelloWellsFargo(WellsFargoCredentials credentials, WellsFargoEnvironment environment);
}
