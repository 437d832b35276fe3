/*
 * Carries a public folder's settings: name and display name, address-book, mail and
 * sender-authentication flags, SAM account and NetBios strings, and three account arrays named
 * Accounts, AcceptAccounts and RejectAccounts.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class PublicFolderUi
{
    public string Name { get; set; }
    public bool HideFromAddressBook { get; set; }
    public bool MailEnabled { get; set; }
    public ExchangeAccountUi[] Accounts { get; set; }
    public ExchangeAccountUi[] AcceptAccounts { get; set; }
    public ExchangeAccountUi[] RejectAccounts { get; set; }
    public string DisplayName { get; set; }
    public bool RequireSenderAuthentication { get; set; }
    public string SamAccountName { get; set; }
    public string NetBios { get; set; }
}
