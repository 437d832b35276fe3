using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>CurrencyExtensions (053): the symbol put before an amount: the known symbol of an ISO code whatever its case,
/// an unknown code itself in capitals, and the dollar when there is no code; always held to the amount by a
/// non-breaking space.</summary>
public class CurrencyExtensionsTests
{
	[Fact]
	public void ACode_GivesItsSymbol_OrItselfWhenUnknown()
	{
		Assert.Equal("€\u00A0", "eur".ToCurrencySymbol());
		Assert.Equal("CA$\u00A0", " CAD ".ToCurrencySymbol());
		Assert.Equal("CHF\u00A0", " chf".ToCurrencySymbol());
		Assert.Equal("$\u00A0", ((string?)null).ToCurrencySymbol());
		Assert.Equal("$\u00A0", "  ".ToCurrencySymbol());
	}
}
