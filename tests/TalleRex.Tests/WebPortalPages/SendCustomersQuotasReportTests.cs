using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Reports;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The customers' quotas report form (part 009): sending asks the server to mail the report of the space in
/// the query to the typed address, and a refused send shows an error, not a success.</summary>
public class SendCustomersQuotasReportTests
{
	[Fact]
	public async Task ARefusedSend_OfTheTypedAddress_ShowsOnlyTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetSendCustomersQuotasReportModel) => Task.FromResult(new SendCustomersQuotasReportUi()),
			nameof(IReportsController.SendCustomersQuotasReport) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("reports/send-customers-quotas-report?packageId=6");

		var cut = context.Render<SendCustomersQuotasReport>();
		cut.WaitForAssertion(() => cut.Find("form input"));
		cut.Find("form input").Change("owner@example.com");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IReportsController.SendCustomersQuotasReport)));
		Assert.Equal([6, "owner@example.com"], fake.Calls.Single(c => c.Name == nameof(IReportsController.SendCustomersQuotasReport)).Args);
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
	}
}
