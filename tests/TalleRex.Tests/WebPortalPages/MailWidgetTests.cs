using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's mail widget: its gauge, captioned as mail accounts used, shows the space's mail accounts
/// quota.</summary>
public class MailWidgetTests
{
	[Fact]
	public async Task TheGaugeShowsTheMailAccountsQuota()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, args) =>
			name != nameof(IPackageQuotasController.GetQuota) ? throw new InvalidOperationException(name)
			: Task.FromResult((QuotaUi)args[1]! == QuotaUi.MailAccounts
				? new QuotaValueInfoUi { QuotaUsedValue = 3, QuotaAllocatedValue = 10 }
				: new QuotaValueInfoUi { QuotaUsedValue = 500, QuotaAllocatedValue = 2000 })).Controller);
		var settings = new WidgetSettingsUi { MailSettings = new MailSettingsUi() };

		var cut = context.Render<Mail>(p => p.Add(x => x.UserId, 7).Add(x => x.PackageId, 2).Add(x => x.Settings, settings)
			.Add(x => x.OptionTypes, typeof(MailSettingsUi)).Add(x => x.SettingsPropertyName, nameof(WidgetSettingsUi.MailSettings)));

		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<ProgressBarHalfCircle>()));
		var gauge = cut.FindComponent<ProgressBarHalfCircle>().Instance;
		Assert.Equal((3d, 10d), (gauge.UsedValue, gauge.AllocatedValue));
	}
}
