using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Subscription pages (part 022): changing a subscription's term offers the plan's other terms only,
/// and shows the charges of the term chosen, or the current charges while none is chosen.</summary>
public class SubscriptionChangeTermPageTests
{
	[Fact]
	public async Task OffersTheOtherTerms_AndShowsTheChargesOfTheChosenOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var prices = new Dictionary<int, ProductPriceEditModel>
		{
			[10] = new() { PriceId = 10, PlanId = 3, Name = "Monthly", Price = 25m },
			[11] = new() { PriceId = 11, PlanId = 3, Name = "Yearly", Price = 240m },
			[12] = new() { PriceId = 12, PlanId = 3, Name = "Quarterly", Price = 70m },
		};
		var surcharges = new Dictionary<int, decimal> { [10] = 3m, [11] = 7.5m, [12] = 1m };
		var (ecommerce, _) = ControllerFake.Create<IEcommerceController>((name, args) => name switch
		{
			nameof(IEcommerceController.GetEcSubscription) => Task.FromResult(new SubscriptionUi { PriceId = 10 }),
			nameof(IEcommerceController.GetProductPrice) => Task.FromResult(prices[(int)args[0]!]),
			nameof(IEcommerceController.GetProductPrices) => Task.FromResult(prices.Values.ToArray()),
			nameof(IEcommerceController.GetSubscriptionSurcharge) => Task.FromResult(surcharges[((SubscriptionUi)args[0]!).PriceId]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IEcommercePoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PaymentProfileEditor>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2&id=5");
		var cut = context.Render<ChangeTerm>();
		cut.WaitForAssertion(() => cut.FindComponent<SelectInput<int>>());
		string[] Charges() => cut.FindComponents<MetricCard>().Select(m => m.Instance.Value!).ToArray();

		var terms = cut.FindComponent<SelectInput<int>>();
		Assert.Equal([0, 11, 12], terms.Instance.Items!.Select(i => i.Key));
		Assert.Equal([3m.ToString("N2"), 25m.ToString("N2")], Charges());

		await cut.InvokeAsync(() => terms.Instance.ValueChanged.InvokeAsync(11));
		cut.WaitForAssertion(() => Assert.Equal([7.5m.ToString("N2"), 240m.ToString("N2")], Charges()));

		await cut.InvokeAsync(() => terms.Instance.ValueChanged.InvokeAsync(0));
		cut.WaitForAssertion(() => Assert.Equal([3m.ToString("N2"), 25m.ToString("N2")], Charges()));
	}

	[Fact]
	public async Task A_failed_charge_calculation_is_toasted_and_leaves_the_form_enabled()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var prices = new Dictionary<int, ProductPriceEditModel>
		{
			[10] = new() { PriceId = 10, PlanId = 3, Name = "Monthly", Price = 25m },
			[11] = new() { PriceId = 11, PlanId = 3, Name = "Yearly", Price = 240m },
		};
		var (ecommerce, _) = ControllerFake.Create<IEcommerceController>((name, args) => name switch
		{
			nameof(IEcommerceController.GetEcSubscription) => Task.FromResult(new SubscriptionUi { PriceId = 10 }),
			nameof(IEcommerceController.GetProductPrice) => Task.FromResult(prices[(int)args[0]!]),
			nameof(IEcommerceController.GetProductPrices) => Task.FromResult(prices.Values.ToArray()),
			nameof(IEcommerceController.GetSubscriptionSurcharge) => ((SubscriptionUi)args[0]!).PriceId == 10
				? Task.FromResult(3m)
				: Task.FromException<decimal>(new InvalidOperationException("tax service down")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IEcommercePoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PaymentProfileEditor>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2&id=5");
		var cut = context.Render<ChangeTerm>();
		cut.WaitForAssertion(() => cut.FindComponent<SelectInput<int>>());

		var terms = cut.FindComponent<SelectInput<int>>();
		await cut.InvokeAsync(() => terms.Instance.ValueChanged.InvokeAsync(11));

		cut.WaitForAssertion(() => Assert.False(cut.FindComponent<SubmitButtonsPanel>().Instance.IsSaveLoading));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
	}
}
