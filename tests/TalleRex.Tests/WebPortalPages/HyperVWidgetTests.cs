using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's Hyper-V widget (053): when a quota fails to load, the blocks of the quotas that did
/// load still show and the others are left out.</summary>
public class HyperVWidgetTests
{
	[Fact]
	public async Task AQuotaThatFailedToLoad_LeavesOnlyItsBlockOut()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, args) =>
			name == nameof(IPackageQuotasController.GetQuota) && (QuotaUi)args[1]! == QuotaUi.VPSMemory
				? Task.FromResult(new QuotaValueInfoUi { QuotaUsedValue = 2, QuotaAllocatedValue = 8 })
				: Task.FromException<QuotaValueInfoUi>(new InvalidOperationException(name))).Controller);
		var settings = new WidgetSettingsUi { HyperVSettings = new HyperVSettingsUi { ShowRAM = true, ShowVPS = true } };

		var cut = context.Render<HyperV>(p => p.Add(x => x.UserId, 7).Add(x => x.PackageId, 2).Add(x => x.Settings, settings)
			.Add(x => x.OptionTypes, typeof(HyperVSettingsUi)).Add(x => x.SettingsPropertyName, nameof(WidgetSettingsUi.HyperVSettings)));

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".hyper-v-block")));
		Assert.Equal("2", cut.Find(".hyper-v-block__value").TextContent.Trim());
	}
}
