/*
 * A postal address with two street lines, city, state, zip code and country, all held as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class AddressUi
{
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
}
