using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The photos policy (016, documentation policies): once the policy is saved the menu is reset, so the photo
/// entries follow the new setting; a save that fails leaves the menu alone.</summary>
public class PhotosPolicyTests
{
	[Fact]
	public async Task ASavedPolicyResetsTheMenu_AFailedSaveDoesNot()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SystemAlbumsEditor>();
		bool refuse = true;
		var calls = new List<string>();
		var (policies, _) = ControllerFake.Create<IDocumentationPoliciesController>((name, args) =>
		{
			calls.Add(name);
			return name switch
			{
				nameof(IDocumentationPoliciesController.GetPhotosPolicySettings) => Task.FromResult(new PhotosPolicyUi { Source = SettingsSource.OverrideHost }),
				nameof(IDocumentationPoliciesController.SavePhotosPolicySettings) when refuse => Task.FromException<PhotosPolicyUi>(new InvalidOperationException("refused")),
				nameof(IDocumentationPoliciesController.SavePhotosPolicySettings) => Task.FromResult((PhotosPolicyUi)args[1]!),
				_ => throw new InvalidOperationException(name)
			};
		});
		var (menu, _) = ControllerFake.Create<IMenuController>((name, _) =>
		{
			calls.Add(name);
			return name == nameof(IMenuController.ResetMenu) ? Task.CompletedTask : throw new InvalidOperationException(name);
		});
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(menu);

		var cut = context.Render<PhotosPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();
		cut.WaitForAssertion(() => Assert.Contains(nameof(IDocumentationPoliciesController.SavePhotosPolicySettings), calls));
		Assert.DoesNotContain(nameof(IMenuController.ResetMenu), calls);

		refuse = false;
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(nameof(IMenuController.ResetMenu), calls.Last()));
		Assert.Equal(nameof(IDocumentationPoliciesController.SavePhotosPolicySettings), calls[^2]);
	}
}
