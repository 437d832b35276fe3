using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Shared.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The virtual private servers policy (016, Hyper-V policies): an OS template removed leaves the saved list and
/// one added joins it blank; with the libraries visible, the SCVMM DVD library opens as a policy of its own for the
/// same user.</summary>
public class VirtualPrivateServersPolicyTests
{
	[Fact]
	public async Task RemovedAndAddedTemplatesAreSaved_AndTheScvmmLibraryOpens()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		string?[] sentNames = [];
		var (controller, fake) = ControllerFake.Create<IHyperVPoliciesController>((name, args) => name switch
		{
			nameof(IHyperVPoliciesController.IsLibrariesVisible) => Task.FromResult(true),
			nameof(IHyperVPoliciesController.GetHyperVPolicySettings) => Task.FromResult(new VirtualPrivateServersPolicyUi
			{
				Source = SettingsSource.OverrideHost,
				OsTemplates = [new LibraryItemUi { Name = "Windows 2019" }, new LibraryItemUi { Name = "Ubuntu 24" }]
			}),
			nameof(IHyperVPoliciesController.SaveHyperVPolicySettings) => Save((VirtualPrivateServersPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		Task<VirtualPrivateServersPolicyUi> Save(VirtualPrivateServersPolicyUi sent)
		{
			sentNames = sent.OsTemplates.Select(t => t.Name).ToArray();
			return Task.FromResult(sent);
		}
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<VirtualPrivateServersPolicy>(p => p.Add(x => x.UserId, 3));
		cut.WaitForAssertion(() => Assert.Equal(2, Buttons(cut, "RemoveOsTemplate").Count));
		Buttons(cut, "RemoveOsTemplate")[0].Click();
		Buttons(cut, "AddOsTemplate").Single().Click();
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(["Ubuntu 24", null], sentNames));
		cut.FindAll("button").First(b => b.TextContent.Trim() == "SCVMMDVDLibrary").Click();
		var target = Uri.UnescapeDataString(navigation.Uri);
		Assert.Contains("settings/policies/edit", target, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("userId=3", target);
		Assert.Contains("=" + UserSettingsControl.VIRT_SCVMM_DVD_LIBRARY_POLICY, target);
	}

	private static List<AngleSharp.Dom.IElement> Buttons(IRenderedComponent<VirtualPrivateServersPolicy> cut, string text) =>
		cut.FindAll("button").Where(b => b.TextContent.Trim() == text).ToList();
}
