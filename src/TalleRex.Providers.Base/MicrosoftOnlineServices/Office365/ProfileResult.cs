using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A result carrying a tenant's Microsoft 365 customer profile.
/// </summary>
public class ProfileResult : ResultObject
{
    public O365Profile Value { get; set; }
}
