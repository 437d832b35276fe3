using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The subscription edit page (part 022) opens on its details tab: it shows the subscription's term, and
/// saving sends the subscription with the PO number entered.</summary>
public class SubscriptionEditPageTests
{
	[Fact]
	public async Task DetailsTabShowsTheTerm_AndSavesThePoNumberEntered()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var price = new ProductPriceEditModel { PriceId = 10, PlanId = 3, Name = "Monthly", Price = 25m };
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetEcSubscription) => Task.FromResult(new SubscriptionUi { Id = 11, UserId = 2, PriceId = 10, PackageId = 5, PaymentProfileId = 4, CustomerPo = "PO-1", NextBillingAt = new DateTime(2027, 1, 1) }),
			nameof(IEcommerceController.GetProductPrice) => Task.FromResult(price),
			nameof(IEcommerceController.GetProductPrices) => Task.FromResult(new[] { price }),
			nameof(IEcommerceController.GetSubscriptionBalance) => Task.FromResult(12.5m),
			nameof(IEcommerceController.GetSubscriptionRevenue) => Task.FromResult(100m),
			nameof(IEcommerceController.AllowChangeQuantity) => Task.FromResult(false),
			nameof(IEcommerceController.GetOverriddenPrice) => Task.FromResult(new ProductOverridenPriceUi()),
			nameof(IEcommerceController.GetEcProduct) => Task.FromResult(new ProductEditModel { Description = "Hosted mail" }),
			nameof(IEcommerceController.IsTaxJarEnabled) => Task.FromResult(false),
			nameof(IEcommerceController.UpdateEcSubscription) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<BriefInfo>();
		context.ComponentFactories.AddStub<ProductHeader>();
		context.ComponentFactories.AddStub<PaymentProfileEditor>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/account/ecommerce/subscriptions/edit?userId=2&id=11");

		var cut = context.Render<Edit>();

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "Monthly"));
		cut.FindAll("input").Single(i => i.GetAttribute("value") == "PO-1").Change("PO-2");
		await cut.InvokeAsync(() => cut.FindComponent<SubmitButtonsPanel>().Instance.OnSaveClick.InvokeAsync());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.UpdateEcSubscription)));
		var update = fake.Calls.Single(c => c.Name == nameof(IEcommerceController.UpdateEcSubscription));
		var saved = (SubscriptionUi)update.Args[0]!;
		Assert.Equal((11, 2, 10, "PO-2"), (saved.Id, saved.UserId, saved.PriceId, saved.CustomerPo));
		Assert.Equal(1, update.Args[1]);
	}
}
