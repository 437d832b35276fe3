using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Result of adding a domain to a tenant, with the domain as Microsoft 365 created it.
/// </summary>
public class O365DomainInfoResult : ResultObject
{
    public O365DomainInfo Value { get; set; }
}
