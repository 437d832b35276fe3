using Blazored.LocalStorage;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The subscription cart (part 022) in quantity-change mode: the addon's stored quantity is what the customer
/// already owns, so only the added units are priced (at the unit price that the plan page's price editor stores); the changed cart is kept under the quantity-change key, and a
/// user who is not yet an ecommerce customer checks out through the payment profile first.</summary>
public class SubscriptionCartTests
{
	[Fact]
	public async Task OnlyTheAddedUnitsArePriced_AndANonCustomerChecksOutThroughThePaymentProfile()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var cart = new CartDataUi { Addons = { [5] = new CartProductInfoUi { Qty = 3, PriceId = 50 } } };
		var (storage, storageFake) = ControllerFake.Create<ILocalStorageService>((name, _) => name switch
		{
			nameof(ILocalStorageService.GetItemAsync) => new ValueTask<CartDataUi?>(cart),
			nameof(ILocalStorageService.SetItemAsync) => ValueTask.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(storage);
		var monthly = new ProductPriceEditModel { PriceId = 50, PlanId = 5, Name = "Monthly", PricingScheme = PricingSchemeUi.UnitPricing, Price = 10 };
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetEcProductWitArchivedPrices) => Task.FromResult(new ProductEditModel { PlanId = 5, Name = "Mailbox", Prices = [monthly] }),
			nameof(IEcommerceController.GetProductPrice) => Task.FromResult(monthly),
			nameof(IEcommerceController.GetHostingPlanIdsWithEnabledBooleanQuota) => Task.FromResult(Array.Empty<int>()),
			nameof(IEcommerceController.IsEcommerceCustomer) => Task.FromResult(false),
			nameof(IEcommerceController.GetPackageAddonsWithoutSubscriptions) => Task.FromResult(Array.Empty<TalleRex.Core.WebPortal.Dto.Packages.PackageAddonInfoUi>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { OwnerId = 1 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IHomeController>((_, _) => Task.FromResult(new UserPeerEditDetailsModel { RoleId = UserRoleUi.Reseller })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann", UserId = 1 })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<ProductImage>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();

		var cut = context.Render<Cart>(p => p.Add(x => x.UserId, 7).Add(x => x.Context, "Qty"));
		cut.WaitForAssertion(() => Assert.Contains("Mailbox", cut.Find("tbody").TextContent));
		Assert.Equal(EcommerceHelper.CartDataKey(7, true), storageFake.Calls.First().Args[0]);

		await cut.InvokeAsync(() => cut.FindComponent<NumberInput<int?>>().Instance.ValueChanged.InvokeAsync(5));
		cut.WaitForAssertion(() => Assert.Contains(MoneyExtensions.ToUsdString(20m), cut.Find("tfoot").TextContent));
		Assert.Equal(5, cart.Addons[5].Qty);
		Assert.Contains(storageFake.Calls, c => c.Name == nameof(ILocalStorageService.SetItemAsync) && (string)c.Args[0]! == EcommerceHelper.CartDataKey(7, true));

		await cut.FindAll("button").First(b => b.TextContent.Contains("Checkout")).ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains("account/ecommerce/payment-profiles/edit", navigation.Uri));
		Assert.Contains("checkout=True", navigation.Uri);
	}
}
