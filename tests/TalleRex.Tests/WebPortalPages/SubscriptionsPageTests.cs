using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A customer's e-commerce page (part 022), opened by the administrator: it shows its subscriptions, payment
/// profiles and transactions tabs by name (the tab enum's titles have no texts of their own), and the credit tab only
/// where credit management is available.</summary>
public class SubscriptionsPageTests
{
	[Fact]
	public async Task ACustomersPage_ShowsItsTabs()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((name, _) => name == nameof(IEcommerceController.IsCreditManagementAvailable)
			? Task.FromResult(false)
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, args) => name == nameof(IUsersController.GetUserInfo)
			? Task.FromResult(new UserUi { UserId = (int)args[0]! })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(new FakeServer(HttpStatusCode.OK,
			"""{"IsAuthenticated":true,"UserName":"serveradmin","UserId":1,"Role":1}"""), new TestNavigation()), null!, null!, new TestNavigation()));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<BriefInfo>();
		context.ComponentFactories.AddStub<SubscriptionsTab>();
		context.ComponentFactories.AddStub<PaymentProfilesTab>();
		context.ComponentFactories.AddStub<TransactionsTab>();
		context.ComponentFactories.AddStub<CreditTab>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2");
		var cut = context.Render<Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Index>();

		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("a.nav-link").Count));
		Assert.Equal(["Subscriptions", "PaymentProfiles", "Transactions", "Credit"], cut.FindAll("a.nav-link").Select(a => a.TextContent.Trim()));
		Assert.Equal("display: none", cut.FindAll("li.nav-item")[3].GetAttribute("style"));
		Assert.Contains("active", cut.FindAll("a.nav-link")[0].ClassName);
	}
}
