using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

/// <summary>
/// A new mail contact; its properties are the parameters of New-MailContact.
/// </summary>
public class ExchangeOnlineCreateContact
{
    public string Name { get; set; }

    [PsObjectProperty("ExternalEmailAddress")]
    public string Email { get; set; }
}
