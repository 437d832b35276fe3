using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The partner's customer tenants.
/// </summary>
public class O365ContractsResult : ResultObject
{
    public List<O365Contract> Value { get; set; } = new List<O365Contract>();
}
