using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Dropzone;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A subscription's balance adjustment page (part 022): an adjustment takes money (debit) unless the user
/// chooses otherwise, carries every file uploaded on the page, and when the server refuses it the page shows the
/// error and stays, keeping the entries.</summary>
public class SubscriptionAdjustPageTests
{
	[Fact]
	public async Task ADebitCarriesEveryUpload_AndARefusalKeepsThePage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetSubscriptionBalance) => Task.FromResult(120.5m),
			nameof(IEcommerceController.AdjustSubscriptionBalance) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<ProductHeader>();
		context.ComponentFactories.AddStub<Dropzone>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/account/ecommerce/subscriptions/adjust?userId=2&id=11&parentId=5");
		var start = navigation.Uri;

		var cut = context.Render<Adjust>();
		cut.WaitForAssertion(() => cut.Find("form"));
		var uploaded = cut.FindComponent<Stub<Dropzone>>().Instance.Parameters.Get(x => x.OnSuccess);
		await cut.InvokeAsync(() => uploaded.InvokeAsync("[4,7]"));
		await cut.InvokeAsync(() => uploaded.InvokeAsync("[9]"));
		await cut.InvokeAsync(() => cut.FindComponent<NumberInput<decimal>>().Instance.ValueChanged.InvokeAsync(15m));
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.AdjustSubscriptionBalance)));
		var adjustment = (AdjustmentModel)fake.Calls.Single(c => c.Name == nameof(IEcommerceController.AdjustSubscriptionBalance)).Args[0]!;
		Assert.Equal((11, 2, 15m, AdjustmentType.Debit), (adjustment.Id, adjustment.UserId, adjustment.Amount, adjustment.AdjustmentType));
		Assert.Equal([4, 7, 9], adjustment.FileIds);
		cut.WaitForAssertion(() => Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0])));
		Assert.Equal(start, navigation.Uri);
		Assert.Single(cut.FindAll("form"));
	}
}
