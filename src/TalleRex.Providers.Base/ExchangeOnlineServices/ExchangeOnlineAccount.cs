using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An Exchange Online recipient as Get-Recipient returns it, and as the portal's pickers list it.
/// </summary>
public class ExchangeOnlineAccount
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    [PsObjectProperty("PrimarySmtpAddress")]
    public string PrimaryEmailAddress { get; set; }
    public string WindowsEmailAddress { get; set; }
    public string Alias { get; set; }

    [PsObjectProperty("RecipientType")]
    public ExchangeOnlineRecipientType Type { get; set; }

    [PsObjectProperty("RecipientTypeDetails")]
    public ExchangeOnlineRecipientTypeDetails TypeDetails { get; set; }

    public List<ExchangeOnlineEmailAddress> EmailAddresses { get; set; }
    public string PublicFolderPermission { get; set; }
    public ExchangeOnlineAccountSelectorGroupType? SelectorGroupType { get; set; }
}
