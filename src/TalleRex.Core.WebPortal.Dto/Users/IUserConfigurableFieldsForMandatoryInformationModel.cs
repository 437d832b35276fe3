/*
 * Declares the settable profile fields of a user account as separate strings, with only the
 * country typed, plus an attached account profile policy.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Users;

public interface IUserConfigurableFieldsForMandatoryInformationModel
{
    string FirstName { get; set; }
    string LastName { get; set; }
    string SubscriberNumber { get; set; }
    string CompanyName { get; set; }
    string SecondaryEmail { get; set; }

    /// <summary>
    /// Address lines and phones are separate strings here, unlike the peer model's single address
    /// object.
    /// </summary>
    string Address { get; set; }
    string City { get; set; }
    CountryUi Country { get; set; }
    string State { get; set; }
    string Zip { get; set; }


    string PrimaryPhone { get; set; }
    string MobilePhone { get; set; }
    string Fax { get; set; }

    AccountProfilePolicyUi Policy { get; set; }
}
