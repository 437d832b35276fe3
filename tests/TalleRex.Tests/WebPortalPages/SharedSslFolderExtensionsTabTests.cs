using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The extensions tab of a shared SSL folder (part 043): each script switch shows only where the space's
/// quota allows it and Python is never asked for on IIS; with no ASP.NET versions the list offers "None", and the
/// PHP versions are offered under their handler names in the "5|" form the model keeps.</summary>
public class SharedSslFolderExtensionsTabTests
{
	[Fact]
	public async Task SwitchesFollowTheQuotas_NoPythonOnIis_AndVersionsKeyedAsTheModelKeepsThem()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (quotas, quotaFake) = ControllerFake.Create<IPackageQuotasController>((name, args) => name == nameof(IPackageQuotasController.PackageHasQuota)
			? Task.FromResult((QuotaUi)args[1]! is QuotaUi.WebAspNetInstalled or QuotaUi.WebCgiBinInstalled or QuotaUi.WebPythonInstalled)
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(quotas);
		context.Services.AddSingleton(ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetAspNetList) => Task.FromResult<List<KeyValuePair<string, string>>?>([]),
			nameof(IWebsiteController.GetWebsitePhpVersions) => Task.FromResult(new[] { new PhpVersionUi { HandlerName = "php74", Version = "7.4" }, new PhpVersionUi { HandlerName = "php83", Version = "8.3" } }),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = context.Render<ExtensionsTab>(p => p.Add(x => x.ItemId, 9).Add(x => x.PackageId, 2).Add(x => x.Model, new SharedSslFolderUi { IsIIS = true }));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".ssl-tab-options input[type=checkbox]").Count));
		Assert.DoesNotContain(quotaFake.Calls, c => (QuotaUi)c.Args[1]! == QuotaUi.WebPythonInstalled);
		var selectors = cut.FindComponents<DropdownSelector<string>>();
		Assert.Equal([""], selectors[0].Instance.Items.Select(i => i.Key));
		Assert.Equal([("5|php74", "7.4"), ("5|php83", "8.3")], selectors[1].Instance.Items.Select(i => (i.Key, i.Label)));
	}
}
