using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The price the cart and purchase summary pages show for a product and quantity.</summary>
public class EcommerceHelperTests
{
	[Fact]
	public void GetPrice_Stairstep_ChargesTheBandPriceOnceWhateverTheQuantity()
	{
		var price = new ProductPriceEditModel
		{
			PricingScheme = PricingSchemeUi.Stairstep,
			QuantityIntervals =
			[
				new() { IntervalId = 1, StartingQuantity = 1, EndingQuantity = 10, Price = 20 },
				new() { IntervalId = 2, StartingQuantity = 11, EndingQuantity = 50, Price = 70 },
			],
		};

		Assert.Equal(70, EcommerceHelper.GetPrice(price, 14, null, 0));
		Assert.Equal(0, EcommerceHelper.GetPrice(price, 60, null, 0));
	}
}
