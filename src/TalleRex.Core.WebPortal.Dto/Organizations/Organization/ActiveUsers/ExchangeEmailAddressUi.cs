/*
 * Describes an account's email addresses in two forms. One is keyed by a Guid with primary and
 * user principal name flags, and the other is keyed by an Identity string with only a primary
 * flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class ExchangeEmailAddressUi
    {
        public Guid Id { get; set; }

        public string? EmailAddress { get; set; }

        public bool IsPrimary { get; set; }

        public bool IsUserPrincipalName { get; set; }
    }

    public class ExchangeOnlineEmailAddressUi
    {
        public string? Identity { get; set; }

        public string? EmailAddress { get; set; }

        public bool IsPrimary { get; set; }
    }
}
