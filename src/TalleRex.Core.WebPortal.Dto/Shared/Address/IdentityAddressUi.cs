/*
 * An AddressUi with an integer Id added.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class IdentityAddressUi : AddressUi
{
    public int Id { get; set; }
}
