using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

/// <summary>
/// A row of the contact list: a mail contact, mail user or guest mail user as Get-Recipient returns it.
/// </summary>
public class ExchangeOnlineContactsTableItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }

    [PsObjectProperty("PrimarySmtpAddress")]
    public string PrimaryEmailAddress { get; set; }

    public string WindowsEmailAddress { get; set; }
    public string RecipientTypeDetails { get; set; }
    public ExchangeOnlineAccountSelectorGroupType? SelectorGroupType { get; set; }
}
