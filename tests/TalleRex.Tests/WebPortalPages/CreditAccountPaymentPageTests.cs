using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Payment profiles (part 022): a payment into a credit account is taken from one of the customer's
/// other profiles, never from a credit account, the first of them chosen at first; once paid, the page returns
/// to the credit account's profile.</summary>
public class CreditAccountPaymentPageTests
{
	[Fact]
	public async Task PaysFromAProfileThatIsNoCreditAccount_ThenReturnsToTheAccount()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var credit = new CustomerPaymentProfileCreditAccountUi { CreditAccountName = "Main" };
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetCustomerPaymentProfile) => Task.FromResult(new PaymentProfileModel { Id = 4, CreditAccount = credit }),
			nameof(IEcommerceController.GetCustomerPaymentProfiles) => Task.FromResult(new[]
			{
				new PaymentProfileRow { Id = 4, Name = "Main", CreditAccount = credit },
				new PaymentProfileRow { Id = 6, Name = "Visa" },
				new PaymentProfileRow { Id = 8, Name = "Bank" },
			}),
			nameof(IEcommerceController.ProcessPaymentProfilePayment) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/?userId=2&id=4");
		var cut = context.Render<Payment>();
		cut.WaitForAssertion(() => cut.Find("form"));

		var profiles = cut.FindComponent<SelectInput<int>>();
		Assert.Equal([6, 8], profiles.Instance.Items!.Select(i => i.Key));
		Assert.Equal(6, profiles.Instance.Value);
		await cut.InvokeAsync(() => cut.FindComponent<NumberInput<decimal>>().Instance.ValueChanged.InvokeAsync(50m));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.ProcessPaymentProfilePayment)));
		var payment = (PaymentModel)fake.Calls.Single(c => c.Name == nameof(IEcommerceController.ProcessPaymentProfilePayment)).Args[0]!;
		Assert.Equal((4, 2, 6, 50m), (payment.Id, payment.UserId, payment.PaymentProfileId, payment.Amount));
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, 2,
			queryParams: new QueryParams { { QueryParam.Ecommerce_All_RecordId, "4" } }), navigation.Uri);
	}
}
