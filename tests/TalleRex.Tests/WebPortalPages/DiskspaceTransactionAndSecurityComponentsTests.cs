using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NodaTime;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Reports.Components;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Components written for pages that waited on them: the disk-space overusage details report, a
/// payment transaction's details (for the transaction pages) and the Exchange Online security policy's two
/// lists (for its global policy).</summary>
public class DiskspaceTransactionAndSecurityComponentsTests
{
	private static BunitContext Context()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IClock>(SystemClock.Instance);
		return context;
	}

	[Fact]
	public async Task TheDiskspaceOverusageShowsTheSpacesFigures()
	{
		await using var context = Context();

		var cut = context.Render<HostingSpaceDiskspaceOverusageDetailsReport>(p => p.Add(x => x.Model, new OverusageDetailsReportUi
		{
			HostingSpaceId = 3, UserId = 2, UserEmail = "owner@example.test", ServerName = "web1",
			Status = PackageStatusUi.Active, StatusName = "Active", Allocated = 100, Used = 130, Overusage = 30
		}));

		Assert.Contains("web1", cut.Markup);
		Assert.Contains("owner@example.test", cut.Markup);
		Assert.Equal("Active", cut.Find("strong.text-success").TextContent);
		Assert.Contains("130 lblMB", cut.Markup);
	}

	[Fact]
	public async Task ATransactionShowsWhatThePaymentSystemGives()
	{
		await using var context = Context();
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.GetEcTransactionDetails) => Task.FromResult(new TransactionDetailsUi
			{
				Id = "tx-42", AuthCode = "A1B2", AuthAmount = 12.5m, Status = "settledSuccessfully", SubmitTime = "2026-01-02 10:00"
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);

		var cut = context.Render<Transaction>(p => p.Add(x => x.UserId, 5).Add(x => x.RecordId, "tx-42"));

		cut.WaitForAssertion(() => Assert.Contains("settledSuccessfully", cut.Markup));
		Assert.Contains("12.50", cut.Markup);
		Assert.Equal([5, "tx-42"], Assert.Single(fake.Calls).Args);
	}

	[Fact]
	public async Task TheSecurityListsAddAndRemoveInTheirModel()
	{
		await using var context = Context();
		var urls = new List<Microsoft365SecuritySafeLinksUrlsUi> { new() { Url = "global.example", IsGlobal = true }, new() { Url = "own.example" } };
		var fileTypes = new List<string> { "exe" };

		var links = context.Render<Microsoft365SecuritySafeLinksUrls>(p => p.Add(x => x.Model, urls));
		var types = context.Render<Microsoft365SecurityAntiMalwareFileTypes>(p => p.Add(x => x.Model, fileTypes));

		Assert.Single(links.FindAll("button[title=Remove]"));
		await links.Find("button[title=Remove]").ClickAsync(new());
		links.Find("input:not([readonly])").Change("new.example");
		await links.Find("button[title=Add]").ClickAsync(new());
		Assert.Equal(["global.example", "new.example"], urls.Select(x => x.Url));

		types.Find("input:not([readonly])").Change(".js");
		await types.Find("button[title=Add]").ClickAsync(new());
		Assert.Equal(["exe", "js"], fileTypes);
	}
}
