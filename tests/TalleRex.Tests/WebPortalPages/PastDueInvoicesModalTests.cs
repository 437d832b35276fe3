using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.ReceivablesDashboard.Components;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The receivables dashboard's past-due invoices dialog (part 001): opening it for a customer lists that
/// customer's invoices past the chosen number of days, and a day count of 0 reads as all days.</summary>
public class PastDueInvoicesModalTests
{
	[Fact]
	public async Task OpeningListsTheCustomersInvoicesForTheDays_ZeroMeaningAllDays()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IEcommerceController>((name, args) => name == nameof(IEcommerceController.GetPastDueInvoices)
			? Task.FromResult((int)args[0]! == 5 ? new[] { new InvoiceRow { Id = 71, UserId = 5, Comment = "March hosting" } } : Array.Empty<InvoiceRow>())
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		var cut = context.Render<PastDueInvoicesModal>();

		await cut.InvokeAsync(() => cut.Instance.Open(5, "Ann Example", 0));
		cut.WaitForAssertion(() => Assert.Contains("March hosting", cut.Find("tbody").TextContent));
		Assert.Equal(new object?[] { 5, 0 }, fake.Calls.Last().Args);
		Assert.Contains("AllDays", cut.FindAll("h5")[0].TextContent);
		Assert.Contains("Ann Example", cut.FindAll("h5")[1].TextContent);

		await cut.InvokeAsync(() => cut.Instance.Open(5, "Ann Example", 30));
		Assert.Equal(new object?[] { 5, 30 }, fake.Calls.Last().Args);
		Assert.Equal("30", cut.FindAll("h5")[0].QuerySelector("b")!.TextContent);
	}
}
