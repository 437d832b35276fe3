using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A subscription's transactions page (part 022): the header's actions menu holds one button per action
/// that the user's role allows (payment, adjust, refund, in that order), each leading to its page for this
/// subscription, and a cancelled subscription shows no menu.</summary>
public class SubscriptionTransactionsPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheMenuHoldsTheAllowedActions_UnlessTheSubscriptionIsCancelled(bool cancelled)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var user = new AuthUser
		{
			IsAuthenticated = true, IsPeer = true, UserId = 7, PeerRoleId = 5,
			Permissions = new()
			{
				["Ecommerce.subscriptions_refund"] = RoleAccessTypeUi.Allow,
				["Ecommerce.subscriptions_offline_payment"] = RoleAccessTypeUi.Allow,
				["Ecommerce.subscriptions_adjust"] = RoleAccessTypeUi.Deny,
			}
		};
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) =>
			name == nameof(IAuthController.CurrentUserInfo) ? Task.FromResult(user) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((name, _) =>
			name == nameof(IEcommerceController.GetEcSubscription)
				? Task.FromResult(new SubscriptionUi { CanceledAt = cancelled ? new DateTime(2026, 1, 2) : null })
				: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<ProductHeader>(ps => ps.Get(x => x.HeaderContent));
		context.ComponentFactories.AddStub<TransactionsTab>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();

		var cut = context.Render(builder =>
		{
			builder.OpenComponent<SectionOutlet>(0);
			builder.AddAttribute(1, nameof(SectionOutlet.SectionName), "Header");
			builder.CloseComponent();
			builder.OpenComponent<Transactions>(2);
			builder.AddAttribute(3, nameof(Transactions.UserId), 2);
			builder.AddAttribute(4, nameof(Transactions.RecordId), 11);
			builder.AddAttribute(5, nameof(Transactions.ParentId), 5);
			builder.CloseComponent();
		});
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<Stub<ProductHeader>>()));

		if (cancelled)
		{
			Assert.Empty(cut.FindComponents<ButtonsList>());
			return;
		}
		var buttons = cut.FindComponent<ButtonsList>().Instance.Buttons;
		Assert.Equal(["MakePayment", "Refund"], buttons.Select(b => b.Text));
		await cut.InvokeAsync(() => buttons[1].OnClick.InvokeAsync());
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsRefund, 2, queryParams: new QueryParams
		{
			{ QueryParam.Ecommerce_All_RecordId, "11" },
			{ QueryParam.Ecommerce_All_ParentId, "5" },
		}), navigation.Uri);
	}
}
