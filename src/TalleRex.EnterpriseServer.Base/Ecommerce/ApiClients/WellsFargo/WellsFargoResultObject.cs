using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The answer of a Wells Fargo API call: a ResultObject, as the other *ResultObject answers are (the portal's
/// gateway check reads its IsSuccess).
/// </summary>
public class WellsFargoResultObject : ResultObject
{
}
