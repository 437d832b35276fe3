using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Intune app's agentless device profiles (053): only the assigned profiles the organization still has are
/// listed, and removing the ticked ones keeps every other assigned id, an unlisted one included.</summary>
public class IntuneAppPoliciesListTests
{
	[Fact]
	public async Task RemovingATickedProfile_KeepsTheOtherAssignedIds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<AgentlessProfilesSelector>();
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name == nameof(IDevicesController.GetIntuneAgentlessDeviceProfiles)
			? Task.FromResult(new TablePagedDataUi<IntuneAgentlessDeviceProfileUi>
			{
				Total = 3,
				Data = [new() { Id = 1, Name = "Kiosk lock" }, new() { Id = 2, Name = "BYOD basic" }, new() { Id = 3, Name = "Lab machines" }]
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(devices);
		List<int>? changed = null;

		var cut = context.Render<IntuneAppPoliciesList>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.AssignedPolicyIds, [1, 2, 9])
			.Add(x => x.AssignedPolicyIdsChanged, (List<int> ids) => changed = ids));

		cut.WaitForAssertion(() => Assert.Contains("BYOD basic", cut.Markup));
		Assert.DoesNotContain("Lab machines", cut.Markup);
		Assert.Equal(5, fake.Calls[0].Args[1]);

		await cut.FindAll("tr").First(r => r.TextContent.Contains("Kiosk lock")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Contains("Button_Delete")).ClickAsync(new());

		Assert.Equal([2, 9], changed);
		cut.WaitForAssertion(() => Assert.DoesNotContain("Kiosk lock", cut.Markup));
	}
}
