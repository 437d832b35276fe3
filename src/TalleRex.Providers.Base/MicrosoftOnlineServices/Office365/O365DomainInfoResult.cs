using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The result of adding a domain to a Microsoft 365 tenant, with the added domain on success.
/// </summary>
public class O365DomainInfoResult : ResultObject
{
    public O365DomainInfo Value { get; set; }
}
