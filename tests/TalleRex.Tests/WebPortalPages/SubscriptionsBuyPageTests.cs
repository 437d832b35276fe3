using Blazored.LocalStorage;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The store (part 022's buy page, where the empty cart's "continue shopping" leads): a customer with no
/// space and an empty cart is offered the hosting plans that the account above sells and shows in its marketplace.</summary>
public class SubscriptionsBuyPageTests
{
	[Fact]
	public async Task ACustomerWithNoSpace_IsOfferedTheSellersPlans()
	{
		Assert.Equal("account/ecommerce/subscriptions/buy?userId=2", UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, 2));

		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ILocalStorageService>((name, _) => name == nameof(ILocalStorageService.GetItemAsync)
			? ValueTask.FromResult<CartDataUi?>(null)
			: throw new InvalidOperationException(name)).Controller);
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetEcSubscriptionsByUserId) => Task.FromResult(Array.Empty<SubscriptionUi>()),
			nameof(IEcommerceController.GetCustomerProducts) => Task.FromResult(new[] { new ProductEditModel { PlanId = 3, Name = "Basic hosting", ProductInfo = "" } }),
			nameof(IEcommerceController.GetProductPrices) => Task.FromResult(new[] { new ProductPriceEditModel { Name = "Month", Price = 10m, PricingScheme = PricingSchemeUi.Tiered } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name == nameof(IPackageController.GetMyPackages)
			? Task.FromResult(Array.Empty<PackageDetailsUi>())
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<ITalleRexPoliciesController>((name, _) => name == nameof(ITalleRexPoliciesController.GetCustomerAutomaticSignupPolicySettings)
			? Task.FromResult(new CustomerAutomaticSignupPolicyUi())
			: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2");
		var cut = context.Render<Buy>();

		cut.WaitForAssertion(() => Assert.Contains("Basic hosting", cut.FindComponent<HostingPlans>().Markup));
		Assert.Equal([2, false, true], fake.Calls.Single(c => c.Name == nameof(IEcommerceController.GetCustomerProducts)).Args);
	}
}
