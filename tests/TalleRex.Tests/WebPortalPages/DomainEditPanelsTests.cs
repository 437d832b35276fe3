using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Domain edit panels (part 052): the web site panel links to the first site parked on the domain, over
/// https, and is left out when the domain has none.</summary>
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
}
