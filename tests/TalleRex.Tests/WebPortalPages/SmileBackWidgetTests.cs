using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's SmileBack widget: when the survey data can't be fetched, the error is shown and the
/// widget's spinner goes away.</summary>
public class SmileBackWidgetTests
{
	[Fact]
	public async Task AFailedSurveyRequest_ShowsAnErrorAndStopsTheSpinner()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, _) => name == nameof(IConnectWiseController.GetSmileBackData)
			? Task.FromException<SmileBackDataUi>(new InvalidOperationException("unreachable"))
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(connectWise);
		var settings = new WidgetSettingsUi { SmileBackSettings = new SmileBackSettingsUi() };

		var cut = context.Render<SmileBack>(p => p.Add(x => x.UserId, 7).Add(x => x.Settings, settings).Add(x => x.ConnectWiseCompanyId, "C1")
			.Add(x => x.OptionTypes, typeof(SmileBackSettingsUi)).Add(x => x.SettingsPropertyName, nameof(WidgetSettingsUi.SmileBackSettings)));

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".cynedex-spinner")));
		Assert.Equal("C1", fake.Calls.Single().Args[3]);
	}
}
