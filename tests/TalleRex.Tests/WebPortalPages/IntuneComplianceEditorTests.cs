using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Intune compliance profile editor (part 053): a choice with no stored value starts at its first option,
/// a setting that depends on a choice shows only while the choice holds one of its values, and the prepared profile
/// carries the values entered.</summary>
public class IntuneComplianceEditorTests
{
	[Fact]
	public async Task ADependentSettingShowsForItsChoice_AndThePreparedProfileCarriesTheValues()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IIntuneController>((name, _) => name switch
		{
			nameof(IIntuneController.GetIntuneComplianceSettings) => Task.FromResult(new[]
			{
				new IntuneComplianceSettingUi { Id = 2, Name = "PinLength", DisplayName = "Minimum PIN length", ControlType = "number", Category = "Security", Platform = IntuneSettingsPlatformTypeUi.Windows, DependsOnSetting = "Mode", DependsOnValue = "pin;bio" },
				new IntuneComplianceSettingUi { Id = 1, Name = "Mode", DisplayName = "Sign-in", ControlType = "select", Category = "Security", Platform = IntuneSettingsPlatformTypeUi.Windows,
					AvailableValues = """{"Options":[{"Name":"Password","Value":"pwd"},{"Name":"PIN","Value":"pin"}]}""" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var profile = new IntuneComplianceProfileUi { Id = 6, Name = "Laptops", Platform = IntuneSettingsPlatformTypeUi.Windows, Settings = [] };

		var cut = context.Render<IntuneComplianceEditor>(p => p.Add(x => x.Profile, profile));
		IRenderedComponent<Dropdown<string>>? choice = null;
		cut.WaitForAssertion(() => choice = cut.FindComponents<Dropdown<string>>().Single(d => d.Instance.Items.Any(i => i.Key == "pin")));
		Assert.Equal("pwd", choice!.Instance.SelectedKey);
		Assert.DoesNotContain("Minimum PIN length", cut.Markup);

		await cut.InvokeAsync(() => choice.Instance.SelectedKeyChanged.InvokeAsync("pin"));
		cut.WaitForAssertion(() => Assert.Contains("Minimum PIN length", cut.Markup));
		cut.Find("input").Change("6");

		var prepared = await cut.InvokeAsync(() => cut.Instance.PrepareProfile());
		Assert.Same(profile, prepared);
		Assert.Equal([(1, "pin"), (2, "6")], prepared.Settings.OrderBy(s => s.SettingId).Select(s => (s.SettingId, s.SettingValue)));
		Assert.All(prepared.Settings, s => Assert.Equal(6, s.ProfileId));
	}
}
