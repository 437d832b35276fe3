using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Web site pages (part 043): the add page offers only the space's domains that carry no site (when the
/// space has no host names), and a site's WordPress tab installs WordPress with the PHP version of the site's
/// handler and the new MySQL database and user entered in its install form, made before the install starts.</summary>
public class WebsiteAddAndWordPressTests
{
	[Fact]
	public async Task AddPageOffersOnlyTheDomainsWithoutASite()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 7, PackageId = 3 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, _) => name == nameof(IPackageQuotasController.PackageHasQuota)
			? Task.FromResult(false) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageIpAddressesController>((_, _) => Task.FromResult(Array.Empty<PackageIPAddressUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetIncludeZoneTemplateDefaulValueFromSettings) => Task.FromResult(false),
			nameof(IWebsiteController.GetWebsites) => Task.FromResult(Array.Empty<WebsiteUi>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) => name == nameof(IDomainController.GetMyDomains)
			? Task.FromResult(new[]
			{
				new DomainUi { Id = 1, Name = "taken.com", WebSiteId = 9 },
				new DomainUi { Id = 2, Name = "free.com" },
				new DomainUi { Id = 3, Name = "alias.free.com", IsInstantAlias = true },
			})
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDatabaseController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/web/websites/add?packageId=3");
		var cut = context.Render<Add>();

		cut.WaitForAssertion(() => Assert.Equal(["free.com"], cut.FindComponents<DropdownSelector<int>>()[0].Instance.Items.Select(i => i.Label)));
	}

	[Fact]
	public async Task WordPressTabInstallsWithTheSitesPhpAndTheNewDatabaseAndUser()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 7 })).Controller);
		var (websites, websiteFake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetWordpressInstallFolders) => Task.FromResult(Array.Empty<string>()),
			nameof(IWebsiteController.GetWebsitePhpVersions) => Task.FromResult(new[]
			{
				new PhpVersionUi { HandlerName = "php74", Version = "7.4", ExecutionPath = @"c:\php74\php-cgi.exe" },
				new PhpVersionUi { HandlerName = "php83", Version = "8.3", ExecutionPath = @"c:\php83\php-cgi.exe" },
			}),
			nameof(IWebsiteController.GetWordPressMySqlServers) => Task.FromResult(Array.Empty<WordPressMySqlServer>()),
			nameof(IWebsiteController.GetMySqlUsers) => Task.FromResult(Array.Empty<WordPressMySqlUser>()),
			nameof(IWebsiteController.InstallWordPress) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, args) => name == nameof(IPackageController.GetPackageServiceId)
			? Task.FromResult((ResourceGroupsUi)args[1]! == ResourceGroupsUi.MySQL ? 5 : 0)
			: throw new InvalidOperationException(name)).Controller);
		var (databases, databaseFake) = ControllerFake.Create<IDatabaseController>((_, _) => Task.CompletedTask);
		context.Services.AddSingleton(databases);

		var cut = context.Render<WordPress>(p => p.Add(x => x.WebsiteId, 9).Add(x => x.PackageId, 3).Add(x => x.PHPHandlerName, "php83"));
		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindComponents<TextInput<string>>().Count));
		var inputs = cut.FindComponents<TextInput<string>>();
		foreach (var (input, value) in inputs.Zip(new[] { "wpdb", "wpuser", "Secret#1", "Secret#1" }))
			await cut.InvokeAsync(() => input.Instance.ValueChanged.InvokeAsync(value));
		cut.FindAll("button").Single(b => b.TextContent.Contains("InstallWordPress")).Click();

		cut.WaitForAssertion(() => Assert.Contains(websiteFake.Calls, c => c.Name == nameof(IWebsiteController.InstallWordPress)));
		var install = websiteFake.Calls.Single(c => c.Name == nameof(IWebsiteController.InstallWordPress));
		Assert.Equal(9, install.Args[0]);
		var settings = (WordpressInstallSettingsUi)install.Args[1]!;
		Assert.Equal((3, @"c:\php83\php-cgi.exe", "wpdb", "wpuser", ResourceGroupsUi.MySQL), (settings.PackageId, settings.PhpExePath, settings.MySqlDatabase, settings.MySqlUserName, settings.MySqlResourceGroup));
		Assert.Equal([nameof(IDatabaseController.AddSqlDatabase), nameof(IDatabaseController.AddSqlUser)], databaseFake.Calls.Select(c => c.Name));
		var user = (SqlUserUi)databaseFake.Calls[1].Args[0]!;
		Assert.Equal(("wpuser", "Secret#1"), (user.Name, user.Password));
		Assert.Equal(["wpdb"], user.Databases);
	}
}
