/*
 * Copies an existing Exchange Online email address's address, identity and primary flag into a
 * subclass that also records a mailbox.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;

internal class ExchangeOnlineEmailAddressLinker : ExchangeOnlineEmailAddressUi
{
    public ExchangeOnlineEmailAddressLinker(ExchangeOnlineEmailAddressUi emailAddress)
    {
        EmailAddress = emailAddress.EmailAddress;
        Identity = emailAddress.Identity;
        IsPrimary = emailAddress.IsPrimary;
    }
    /// <summary>
    /// Null until assigned, because the constructor leaves it unset.
    /// </summary>
    public string? SelectedMailbox { get; set; }
}
