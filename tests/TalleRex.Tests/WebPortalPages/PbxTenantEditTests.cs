using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using PbxTenantEditPage = TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PBX tenant editor (part 018): a tenant that the server does not know is reported as not found and
/// the admin is sent back to the space's PBX tenants, with no form to fill.</summary>
public class PbxTenantEditTests
{
	[Fact]
	public async Task AnUnknownTenant_ShowsAnErrorAndReturnsToTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (voice, fake) = ControllerFake.Create<IVoicePbxController>((name, _) => name switch
		{
			nameof(IVoicePbxController.GetAvailableOrgsForTenant) => Task.FromResult(Array.Empty<PbxAvailableOrgUi>()),
			nameof(IVoicePbxController.GetPbxTenant) => Task.FromResult<PbxTenantUi>(null!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(voice);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("voice/pbx-tenants/edit?packageId=2&id=5");

		var cut = context.Render<PbxTenantEditPage>();

		cut.WaitForAssertion(() => Assert.EndsWith("voice/pbx-tenants/index?packageId=2", navigation.Uri, StringComparison.OrdinalIgnoreCase));
		Assert.Equal([2, 5], fake.Calls.Single(c => c.Name == nameof(IVoicePbxController.GetPbxTenant)).Args);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
		Assert.Empty(cut.FindAll("form"));
	}
}
