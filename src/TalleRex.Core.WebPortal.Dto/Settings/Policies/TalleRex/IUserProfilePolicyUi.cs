using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// The account-profile settings shared by the account and the peer profile policies.
/// </summary>
public interface IUserProfilePolicyUi
{
    bool FirstNameRequired { get; set; }
    bool LastNameRequired { get; set; }
    bool CompanyNameRequired { get; set; }
    bool SecondaryEmailRequired { get; set; }
    bool AddressRequired { get; set; }
    bool CityRequired { get; set; }
    bool CountryRequired { get; set; }
    bool StateRequired { get; set; }
    bool ZipRequired { get; set; }
    bool PrimaryPhoneRequired { get; set; }
    bool MobilePhoneRequired { get; set; }
    bool FaxRequired { get; set; }
    MailFormatUi DefaultMailFormat { get; set; }
    TwoFactorProviderUi DefaultTwoFactorProvider { get; set; }
    CountryUi DefaultCountry { get; set; }
}
