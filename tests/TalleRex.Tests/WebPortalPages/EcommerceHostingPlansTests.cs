using Blazored.LocalStorage;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The hosting plans offered for purchase (part 022): a plan whose prices are all zero unit prices shows
/// as free; purchasing puts the plan in the cart once, stores the cart and tells the page, while a plan already in
/// the cart is refused with an error; under a parent plan, outside new-subscription mode, no plan can be purchased.</summary>
public class EcommerceHostingPlansTests
{
	[Fact]
	public async Task APlanGoesInTheCartOnce_AndNoneCanBePurchasedUnderAParentPlan()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (storage, storageFake) = ControllerFake.Create<ILocalStorageService>((name, _) => name == nameof(ILocalStorageService.SetItemAsync)
			? ValueTask.CompletedTask
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(storage);
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((name, args) => name == nameof(IEcommerceController.GetProductPrices)
			? Task.FromResult((int)args[0]! == 3
				? new[] { new ProductPriceEditModel { Name = "Month", Price = 0, PricingScheme = PricingSchemeUi.UnitPricing } }
				: new[] { new ProductPriceEditModel { Name = "Month", Price = 9m, PricingScheme = PricingSchemeUi.Tiered } })
			: throw new InvalidOperationException(name)).Controller);
		var cart = new CartDataUi { HostingPlans = { [4] = new CartProductInfoUi { Qty = 1 } } };
		var group = new HostingPlanGroupUi { Items = [new() { PlanId = 3, Name = "Basic", ProductInfo = "" }, new() { PlanId = 4, Name = "Pro", ProductInfo = "" }] };
		int added = 0;

		var cut = context.Render<HostingPlans>(p => p.Add(x => x.Group, group).Add(x => x.CartData, cart).Add(x => x.UserId, 7)
			.Add(x => x.OnAddHostingPlanToCart, () => added++));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("h1").Count));
		Assert.Equal(["Free", MoneyExtensions.ToUsdString(9m) + "/Month"], cut.FindAll("h1").Select(h => h.TextContent));

		await cut.FindAll("button")[0].ClickAsync(new());
		Assert.Equal(1, cart.HostingPlans[3].Qty);
		Assert.Equal((EcommerceHelper.CartDataKey(7, false), (object)cart), ((string)storageFake.Calls.Single().Args[0]!, storageFake.Calls.Single().Args[1]!));
		Assert.Equal(1, added);

		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await cut.FindAll("button")[1].ClickAsync(new());
		Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]));
		Assert.Single(storageFake.Calls);
		Assert.Equal(1, added);

		cut.Render(p => p.Add(x => x.ParentPlan, new ProductEditModel { PlanId = 1 }));
		cut.WaitForAssertion(() => Assert.All(cut.FindAll("button"), b => Assert.True(b.HasAttribute("disabled"))));
	}
}
