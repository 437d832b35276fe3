namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A top-level public folder (Get-PublicFolder -GetChildren); a mail-enabled one is picked by its MailRecipientGuid.
/// </summary>
public class ExchangeOnlinePublicFolder
{
    public string Name { get; set; }
    public string Identity { get; set; }
    public string ParentPath { get; set; }
    public bool MailEnabled { get; set; }
    public string MailRecipientGuid { get; set; }
}
