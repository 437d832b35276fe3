namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders;

/// <summary>
/// The tabs of a public folder's pages. PublicFolderBase lists every value but 0 as a tab, and
/// only General while the folder is not mail-enabled.
/// </summary>
public enum PublicFolderTabs
{
    None,
    General,
    EmailAddresses,
    MailFlow
}
