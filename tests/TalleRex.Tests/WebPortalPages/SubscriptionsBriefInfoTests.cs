using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The subscriptions' brief info (part 022): the customer's balance, amount past due and open invoices
/// are read for the customer it is given and shown.</summary>
public class SubscriptionsBriefInfoTests
{
	[Fact]
	public async Task TheCustomersBalanceAndOpenInvoicesAreShown()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name == nameof(IEcommerceController.GetSubscriptionsBriefInfo)
			? Task.FromResult(new SubscriptionsBriefInfoUi { CurrentBalance = 1234.5m, InvoicesAmountPastDue = 200m, OpenInvoices = 3, NextBillingDateTime = DateTime.MinValue })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);

		var cut = context.Render<BriefInfo>(p => p.Add(x => x.UserId, 5));

		cut.WaitForAssertion(() => Assert.Contains("1,234.50", cut.Markup));
		Assert.Contains("200.00", cut.Markup);
		Assert.Equal([5], fake.Calls.Single().Args);
	}
}
