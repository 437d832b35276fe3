using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The result of registering a new API client (app) in a customer's tenant.
/// </summary>
public class O365RegisterNewApiClientResult : ResultObject
{
}
