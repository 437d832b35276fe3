using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.AdvancedStatistics.AddEdit;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding a website to advanced statistics (part 043): without a site id the page offers the space's
/// websites by name, and saving adds the chosen site for the space of the query, then returns to the statistics
/// list.</summary>
public class AdvancedStatisticsAddEditTests
{
	[Fact]
	public async Task AddModeOffersTheSpacesSitesByName_AndAddsTheChosenOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult(new ProviderInfoUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IWebsiteController>((name, _) => name == nameof(IWebsiteController.GetWebsites)
			? Task.FromResult(new[] { new WebsiteUi { Name = "zeta.com" }, new WebsiteUi { Name = "alpha.com" } })
			: throw new InvalidOperationException(name)).Controller);
		var (statistics, fake) = ControllerFake.Create<IStatisticsController>((name, _) =>
			name == nameof(IStatisticsController.AddSite) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(statistics);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("web/advanced-statistics/add-edit?packageId=2");

		var cut = context.Render<AddEdit>();
		cut.WaitForAssertion(() => Assert.Equal(["alpha.com", "zeta.com"], cut.FindComponent<DropdownSelector<string>>().Instance.Items.Select(i => i.Key)));
		var sites = cut.FindComponent<DropdownSelector<string>>();
		await cut.InvokeAsync(() => sites.Instance.SelectedValueChanged.InvokeAsync("zeta.com"));
		await cut.Find("form").SubmitAsync();

		var list = UrlInfo.BuildUrl(Control.SpaceAdvancedStatistics_Index, packageId: 2);
		cut.WaitForAssertion(() => Assert.Equal(navigation.ToAbsoluteUri("redirect-to?redirectUrl=" + Uri.EscapeDataString(list)).ToString(), navigation.Uri));
		var sent = (StatsSiteUi)Assert.Single(fake.Calls).Args[0]!;
		Assert.Equal((0, 2, "zeta.com"), (sent.Id, sent.PackageId, sent.Name));
	}
}
