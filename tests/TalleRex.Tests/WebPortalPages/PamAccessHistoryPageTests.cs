using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using PamAccessHistoryPage = TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PAM access history page (part 037): it opens on the requests tab, whose grid asks for the pending
/// requests of the customer in the address and lists them.</summary>
public class PamAccessHistoryPageTests
{
	[Fact]
	public async Task TheRequestsTab_ListsTheCustomersPendingRequests()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (history, fake) = ControllerFake.Create<IPrivilegedAccessHistoryController>((name, _) => name == nameof(IPrivilegedAccessHistoryController.GetPamRequestsHistory)
			? Task.FromResult(new TablePagedDataUi<PamRequestHistoryRow> { Total = 1, Data = [new PamRequestHistoryRow { Id = 1, CustomerId = 5, CustomerUsername = "acme-admin" }] })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(history);
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/documentation/pam-access-history/index?userId=5");

		var cut = context.Render<PamAccessHistoryPage>();

		cut.WaitForAssertion(() => Assert.Contains("acme-admin", cut.Markup));
		var filter = Assert.IsType<PamRequestsHistoryPagedFilter>(fake.Calls.First().Args[0]);
		Assert.Equal(5, filter.CustomerId);
		Assert.Equal((int)PamRequestStatus.Pending, filter.AccessStatusId);
	}
}
