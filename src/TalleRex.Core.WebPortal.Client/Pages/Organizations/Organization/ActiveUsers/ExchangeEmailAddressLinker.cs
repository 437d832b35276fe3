/*
 * Copies an existing Exchange email address's address and flags into a subclass instance that also
 * records a linked account.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;

internal class ExchangeEmailAddressLinker : ExchangeEmailAddressUi
{
    public ExchangeEmailAddressLinker(ExchangeEmailAddressUi emailAddress)
    {
        EmailAddress = emailAddress.EmailAddress;
        IsUserPrincipalName = emailAddress.IsUserPrincipalName;
        IsPrimary = emailAddress.IsPrimary;
    }
    /// <summary>
    /// Null until assigned, because the constructor leaves it unset.
    /// </summary>
    public string? SelectedAccountId { get; set; }
}
