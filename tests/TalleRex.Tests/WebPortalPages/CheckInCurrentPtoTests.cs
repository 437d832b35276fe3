using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Tests.WebPortalClient;
using Tabs = TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The check-in page (part 028) opened from a PTO request's link: it opens on the PTO tab, which lists the
/// requests that the PTO controller returns with the linked one marked, and an authorizer approves it from there.</summary>
public class CheckInCurrentPtoTests
{
	[Fact]
	public async Task A_pto_link_opens_the_pto_tab_where_the_authorizer_approves_the_request()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"boss","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<ICheckInController>((_, _) => Task.FromResult(Array.Empty<int>())).Controller);
		var request = new PtoRequestUi { Id = 12, UserFullName = "Ann Lee", DateFrom = new(2026, 7, 1), DateTo = new(2026, 7, 3), Reason = "Holiday", CanApprove = true };
		var (pto, fake) = ControllerFake.Create<IPtoRequestController>((name, _) => name switch
		{
			nameof(IPtoRequestController.GetRoleAccessToPtoRequest) => Task.FromResult(RoleAccessTypeUi.Read),
			nameof(IPtoRequestController.IsCurrentUserPtoAuthorizer) => Task.FromResult(true),
			nameof(IPtoRequestController.GetPtoRequests) => Task.FromResult(new TablePagedDataUi<PtoRequestUi> { Total = 1, Data = [request] }),
			nameof(IPtoRequestController.ApprovePtoRequests) => Task.FromResult(new PtoApproveResultUi { IsSuccess = true }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(pto);
		context.ComponentFactories.AddStub<GoBack>();
		context.ComponentFactories.AddStub<Tabs.CheckIn>();
		context.ComponentFactories.AddStub<Tabs.CheckInTrackingHistory>();
		context.ComponentFactories.AddStub<Tabs.ApprovalHistory>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/checkin/current?type=pto&id=12");

		var cut = context.Render<Current>();

		cut.WaitForAssertion(() => Assert.Contains("Ann Lee", cut.Find("tr.table-active").TextContent));
		// An authorizer is shown everyone's requests, not only their own.
		Assert.Equal(false, fake.Calls.Single(c => c.Name == nameof(IPtoRequestController.GetPtoRequests)).Args[1]);
		cut.FindAll("tr.table-active a").Single(a => a.TextContent.Trim() == "Approve").Click();

		cut.WaitForAssertion(() => Assert.Equal([12], (int[])fake.Calls.Single(c => c.Name == nameof(IPtoRequestController.ApprovePtoRequests)).Args[0]!));
	}
}
