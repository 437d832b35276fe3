using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The SCVMM DVD library policy (016, Hyper-V policies): the library of the first service with extended DVD
/// support is loaded, its edited rows are saved, and "save and exit" returns to the VPS policy rather than to the
/// policies list.</summary>
public class ScvmmDvdLibraryPolicyTests
{
	[Fact]
	public async Task TheFirstServicesLibraryIsEditedAndSaved_ThenTheVpsPolicyIsShown()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		string? sentDescription = null;
		var (controller, fake) = ControllerFake.Create<IHyperVPoliciesController>((name, args) => name switch
		{
			nameof(IHyperVPoliciesController.GetServicesWithExtendedDvdSupport) => Task.FromResult(new[] { new ServiceInfoUi { ServiceId = 5, ServiceName = "SCVMM East" }, new ServiceInfoUi { ServiceId = 7, ServiceName = "SCVMM West" } }),
			nameof(IHyperVPoliciesController.GetScvmmDvdLibraryPolicySettings) => Task.FromResult(new ScvmmDvdLibraryPolicyUi
			{
				Source = SettingsSource.OverrideHost,
				ScvmmDvdLibrary = [new LibraryItemUi { Id = "iso-1", Name = "Server 2022", Description = "old" }]
			}),
			nameof(IHyperVPoliciesController.SaveScvmmDvdLibraryPolicySettings) => Task.FromResult(sentDescription = ((ScvmmDvdLibraryPolicyUi)args[1]!).ScvmmDvdLibrary[0].Description),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<ScvmmDvdLibraryPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForElement("table input[value='old']").Change("Datacenter image");
		Assert.Equal(new object?[] { 1, 5 }, fake.Calls.Single(c => c.Name == nameof(IHyperVPoliciesController.GetScvmmDvdLibraryPolicySettings)).Args);
		await cut.InvokeAsync(() => cut.FindComponent<SubmitButtonsPanel>().Instance.OnSaveAndExitClick.InvokeAsync());
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal("Datacenter image", sentDescription));
		var back = Uri.UnescapeDataString(navigation.Uri);
		Assert.Contains("settings/policies/edit", back, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("=VpsPolicy", back);
		Assert.Contains("=SettingsVpsPolicy", back);
	}
}
