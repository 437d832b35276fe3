using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Domain edit panels (part 052): the web site panel links to the first site parked on the domain, over
/// https, and is left out when the domain has none; the DNS panel offers no DNS toggle while a web site uses the
/// domain.</summary>
public class DomainEditPanelsTests
{
	[Theory]
	[InlineData("shop.example.com", "https://shop.example.com")]
	[InlineData(null, null)]
	public async Task WebSitePanelLinksToTheParkedSiteOrIsLeftOut(string? site, string? link)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetFirstDomainWebSite)
				? Task.FromResult<DomainWebSiteUi?>(site == null ? null : new DomainWebSiteUi { WebSiteName = site })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var cut = context.Render<WebSitePanel>(p => p.Add(x => x.Domain, new DomainUi { Id = 12 }));

		Assert.Equal(12, Assert.Single(fake.Calls).Args[0]);
		Assert.Equal(link, cut.FindAll("a.de-info-link").SingleOrDefault()?.GetAttribute("href"));
		if (link == null)
			Assert.Equal("", cut.Markup.Trim());
	}

	[Fact]
	public async Task DnsPanelOffersNoDnsToggleForADomainWithAWebSite()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IDomainDnsController>((name, _) =>
			name == nameof(IDomainDnsController.GetDomainDnsState) ? Task.FromResult(DnsZoneStateUi.Unknown) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, _) =>
			name == nameof(IPackageQuotasController.PackageHasQuota) ? Task.FromResult(false) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainRegistrarController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<DnsButtonsPanel>(p => p.Add(x => x.Domain, new DomainUi { Id = 12, ZoneItemId = 5, WebSiteName = "shop.example.com" })
			.Add(x => x.PackageId, 3).Add(x => x.RegistrarEnabled, false));

		// DNS can't be disabled while a web site uses the domain.
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".de-panel-actions")));
		Assert.Empty(cut.FindAll(".de-panel-actions button"));
	}

	[Fact]
	public async Task AFailedRefreshAfterTheDnsToggle_ShowsTheButtonsAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IDomainDnsController>((name, _) =>
			name == nameof(IDomainDnsController.EnableDomainDns) ? Task.CompletedTask : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, _) =>
			name == nameof(IPackageQuotasController.PackageHasQuota) ? Task.FromResult(false) : throw new InvalidOperationException(name)).Controller);
		var (domains, domainCalls) = ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetDomain) ? Task.FromException<DomainUi?>(new HttpRequestException("network down")) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(domains);
		context.Services.AddSingleton(ControllerFake.Create<IDomainRegistrarController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<DnsButtonsPanel>(p => p.Add(x => x.Domain, new DomainUi { Id = 12 })
			.Add(x => x.PackageId, 3).Add(x => x.RegistrarEnabled, false));
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".de-panel-actions button")));

		// The user clicks "Enable DNS" and confirms; the page then fails to reload the domain.
		await cut.Find(".de-panel-actions button").ClickAsync(new());
		await cut.FindAll(".modal-footer button").First().ClickAsync(new());

		Assert.Equal(nameof(IDomainController.GetDomain), Assert.Single(domainCalls.Calls).Name);
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".de-panel-actions button")));
		Assert.Empty(cut.FindAll(".de-panel-loading"));
	}
}