using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A customer's subscriptions tab (part 022): a customer with no subscriptions who is no e-commerce
/// customer yet (no payment profile) is asked to add one and offered no plans; a reseller on their own account is
/// not checked and may add plans.</summary>
public class SubscriptionsTabTests
{
	[Theory]
	[InlineData(UserRoleUi.Customer, 9)]
	[InlineData(UserRoleUi.Reseller, 7)]
	public async Task APlanNeedsAPaymentProfile_UnlessItIsTheResellersOwnAccount(UserRoleUi role, int selectedUserId)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetSubscriptionsDataSource) => Task.FromResult(Array.Empty<SubscriptionRow>()),
			nameof(IEcommerceController.IsEcommerceCustomer) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		var user = new AuthUser { IsAuthenticated = true, UserId = 7, Role = role };

		var cut = context.Render<SubscriptionsTab>(p => p.Add(x => x.User, user).Add(x => x.SelectedUserId, selectedUserId));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.GetSubscriptionsDataSource)));

		var checkedCustomer = fake.Calls.Where(c => c.Name == nameof(IEcommerceController.IsEcommerceCustomer)).Select(c => c.Args[0]).ToList();
		if (role == UserRoleUi.Reseller)
		{
			Assert.Empty(checkedCustomer);
			cut.WaitForAssertion(() => Assert.Contains("AddPlans", cut.Markup));
			Assert.DoesNotContain("AddPaymentProfileMessage", cut.Markup);
			return;
		}
		Assert.Equal([9], checkedCustomer);
		cut.WaitForAssertion(() => Assert.Contains("AddPaymentProfileMessage", cut.Markup));
		Assert.DoesNotContain("AddPlans", cut.Markup);
	}
}
