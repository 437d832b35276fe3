/*
 * Describes a country, whether its addresses need a state or postal code, and an optional code
 * pattern.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    public class CountryUi
	{
		public string Code { get; set; } = string.Empty;
		public string? Name { get; set; }
		public bool IsStateRequired { get; set; }
		public bool IsPostalCodeRequired { get; set; }
		public string? PostalCodePattern { get; set; }
	}
}
