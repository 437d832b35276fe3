/*
 * Declares the settable profile fields of a peer account, with address and phones held together in
 * one object, plus an attached peer profile policy.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Users;

public interface IPeerConfigurableFieldsForMandatoryInformationModel
{
    string FirstName { get; set; }
    string LastName { get; set; }
    string CompanyName { get; set; }
    string SecondaryEmail { get; set; }
    AddressWithPhonesUi UserAddress { get; set; }

    PeerAccountProfilePolicyUi Policy { get; set; }
}
