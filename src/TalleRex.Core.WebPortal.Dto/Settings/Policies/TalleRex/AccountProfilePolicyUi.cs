/*
 * Sets which user profile fields are required and which defaults a new account gets. All 13
 * Required flags start false, so no field is mandatory by default; mail format defaults to Html
 * and status to Active.
 */
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex
{
    public class AccountProfilePolicyUi : PolicyUiBase, IUserProfilePolicyUi
    {
        public bool FirstNameRequired { get; set; }

        public bool LastNameRequired { get; set; }

        public bool CompanyNameRequired { get; set; }

        public bool SubscriberNumberRequired { get; set; }

        public bool SecondaryEmailRequired { get; set; }

        public bool AddressRequired { get; set; }

        public bool CityRequired { get; set; }

        public bool CountryRequired { get; set; }

        public bool StateRequired { get; set; }

        public bool ZipRequired { get; set; }

        public bool PrimaryPhoneRequired { get; set; }

        public bool MobilePhoneRequired { get; set; }

        public bool FaxRequired { get; set; }

        public MailFormatUi DefaultMailFormat { get; set; } = MailFormatUi.Html;

        public bool DefaultSendAccountSummaryLetter { get; set; }

        /// <summary>
        /// No initializer, so both the two-factor provider and DefaultCountry below take their
        /// enums' zero values.
        /// </summary>
        public TwoFactorProviderUi DefaultTwoFactorProvider { get; set; }

        public UserStatusUi DefaultStatus { get; set; } = UserStatusUi.Active;

        public CountryUi DefaultCountry { get; set; }
    }
}
