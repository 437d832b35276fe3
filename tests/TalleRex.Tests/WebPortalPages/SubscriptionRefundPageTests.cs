using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A subscription's refund page (part 022): the credit account is offered (first, with no profile id) only
/// while the credit limit policy is on, the subscription's own profile is chosen at first, and once the refund is
/// sent the page returns to the subscription.</summary>
public class SubscriptionRefundPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheCreditAccountNeedsThePolicy_AndTheRefundReturnsToTheSubscription(bool creditLimits)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetCustomerPaymentProfiles) => Task.FromResult(new[]
			{
				new PaymentProfileRow { Id = 6, Name = "Visa" },
				new PaymentProfileRow { Id = 8, Name = null },
			}),
			nameof(IEcommerceController.GetEcSubscription) => Task.FromResult(new SubscriptionUi { PaymentProfileId = 8 }),
			nameof(IEcommerceController.ProcessEcSubscriptionRefund) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IEcommercePoliciesController>((name, _) =>
			name == nameof(IEcommercePoliciesController.GetCreditLimitPolicySettings)
				? Task.FromResult(new CreditLimitPolicyUi { Enabled = creditLimits })
				: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<ProductHeader>();

		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/?userId=2&id=11&parentId=5");
		var cut = context.Render<Refund>();
		cut.WaitForAssertion(() => cut.Find("form"));

		var profiles = cut.FindComponent<SelectInput<int?>>();
		Assert.Equal(creditLimits ? [null, 6, 8] : new int?[] { 6, 8 }, profiles.Instance.Items!.Select(i => i.Key));
		Assert.Equal(8, profiles.Instance.Value);
		if (!creditLimits)
			return;
		Assert.Equal("CreditAccount", profiles.Instance.Items![0].Label);
		await cut.InvokeAsync(() => profiles.Instance.ValueChanged.InvokeAsync(null));
		await cut.InvokeAsync(() => cut.FindComponent<NumberInput<decimal>>().Instance.ValueChanged.InvokeAsync(20m));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.ProcessEcSubscriptionRefund)));
		var refund = (RefundModel)fake.Calls.Single(c => c.Name == nameof(IEcommerceController.ProcessEcSubscriptionRefund)).Args[0]!;
		Assert.Equal((2, 11, null, 20m), (refund.UserId, refund.SubscriptionId, refund.PaymentProfileId, refund.Amount));
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, 2, queryParams: new QueryParams
		{
			{ QueryParam.Ecommerce_All_RecordId, "11" },
			{ QueryParam.Ecommerce_All_ParentId, "5" },
		}), navigation.Uri);
	}
}
