/*
 * A country with its code and name, whether a state and a postal code are required, and a postal
 * code pattern.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class CountryUi
{
    public string Code { get; set; } = string.Empty;

    public string Name { get; set; }

    public bool IsStateRequired { get; set; }

    public bool IsPostalCodeRequired { get; set; }

    public string PostalCodePattern { get; set; }
}
