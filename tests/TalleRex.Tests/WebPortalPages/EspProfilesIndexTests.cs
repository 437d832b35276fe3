using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using EspProfilesIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.EspProfiles.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Enrollment status page profiles (066): a profile shows as assigned only once the organization holds it,
/// with its device templates or a dash; a confirmed removal sends the profile's id and lists the profiles again.</summary>
public class EspProfilesIndexTests
{
	[Fact]
	public async Task StatusFollowsTheOrganizationsProfiles_AndRemovalSendsTheId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		IntuneEspProfileUi[] profiles =
		[
			new() { Id = 4, DisplayName = "Kiosk", IntuneEspOrganizationProfile = [new() { Id = 1, EspProfileId = 4 }], AssignedDeviceTemplateNames = ["Front desk", "Lobby"] },
			new() { Id = 5, DisplayName = "Office", IntuneEspOrganizationProfile = [], AssignedDeviceTemplateNames = [] },
		];
		var (intune, fake) = ControllerFake.Create<IIntuneController>((name, _) => name switch
		{
			nameof(IIntuneController.GetEspProfiles) => Task.FromResult(new TablePagedDataUi<IntuneEspProfileUi> { Total = 2, Data = profiles }),
			nameof(IIntuneController.DeleteEspProfile) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(intune);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<EspProfilesIndex>();

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var rows = cut.FindAll("tbody tr").ToDictionary(r => r.TextContent.Contains("Kiosk") ? "Kiosk" : "Office", r => r.TextContent);
		Assert.Contains("Status.Assigned", rows["Kiosk"]);
		Assert.Contains("Front desk, Lobby", rows["Kiosk"]);
		Assert.Contains("Status.NotAssigned", rows["Office"]);
		Assert.Contains("—", rows["Office"]);
		Assert.Equal(9, fake.Calls.First().Args[1]);

		int listsBefore = fake.Calls.Count(c => c.Name == nameof(IIntuneController.GetEspProfiles));
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Office")).QuerySelector("[title=Delete]")!.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IIntuneController.DeleteEspProfile)));
		Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IIntuneController.DeleteEspProfile)).Args[0]);
		cut.WaitForAssertion(() => Assert.True(fake.Calls.Count(c => c.Name == nameof(IIntuneController.GetEspProfiles)) > listsBefore));
	}
}
