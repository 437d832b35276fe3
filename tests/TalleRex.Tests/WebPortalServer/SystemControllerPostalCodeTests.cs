using TalleRex.Core.WebPortal.Server.Controllers.Shared;
using TalleRex.EnterpriseServer.Base.RegionalData;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A postal code is checked against the pattern of the server's default country, case-insensitively;
/// an empty code, no default country, or a country without a pattern (or with the literal "NULL") lets
/// any code through.
/// </summary>
public class SystemControllerPostalCodeTests
{
	// Countries: the US with a ZIP pattern, GB with "NULL" for a pattern.
	private static SystemController Controller(string? defaultCountry) =>
		new(new OrganizationServiceFakes()
			.On("GetDefaultCountry", defaultCountry!)
			.On("GetAllCountries", new List<Country> { new() { Code = "US", PostalCodePattern = @"^\d{5}(-\d{4})?$" }, new() { Code = "GB", PostalCodePattern = "null" } })
			.Provider, null!, null!, null!, null!);

	[Fact]
	public async Task A_code_must_match_the_default_countrys_pattern_when_there_is_one()
	{
		// The default country's pattern, whatever the case of its code.
		Assert.True(await Controller("us").IsValidPostalCode("94043-1351"));
		Assert.False(await Controller("us").IsValidPostalCode("SW1A 1AA"));

		// No pattern ("NULL"), no such country, no default country, or no code: any code passes.
		Assert.True(await Controller("GB").IsValidPostalCode("anything"));
		Assert.True(await Controller("FR").IsValidPostalCode("anything"));
		Assert.True(await Controller(null).IsValidPostalCode("anything"));
		Assert.True(await Controller("US").IsValidPostalCode(""));
	}
}
