/*
 * Mail account protocol choices: POP3, IMAP with POP3, or IMAP.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public enum AccountType
{
    Pop3,
    ImapPop3,
    Imap
}
