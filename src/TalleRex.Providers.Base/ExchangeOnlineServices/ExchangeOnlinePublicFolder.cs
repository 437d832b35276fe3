namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A public folder as Get-PublicFolder returns it; a mail-enabled folder is a recipient
/// (MailRecipientGuid) that mail can be delegated to.
/// </summary>
public class ExchangeOnlinePublicFolder
{
    public string Name { get; set; }
    public string Identity { get; set; }
    public string ParentPath { get; set; }
    public bool MailEnabled { get; set; }
    public string MailRecipientGuid { get; set; }
}
