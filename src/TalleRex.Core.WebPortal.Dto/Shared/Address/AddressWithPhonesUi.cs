/*
 * Adds fax and phone numbers to AddressUi. These default to empty strings, while the inherited
 * fields start null.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class AddressWithPhonesUi : AddressUi
{
    public string Fax { get; set; } = string.Empty;
    public string SecondaryPhone { get; set; } = string.Empty;
    public string PhoneNumber2 { get; set; } = string.Empty;
    public string PhoneNumber { get; set; } = string.Empty;
}
