using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Scheduling group settings (part 016): the subgroup dropdown offers "None" and then the user's
/// subgroups, and picking one hands its id to the form.</summary>
public class SchedulingGroupsComponentsTests
{
	[Fact]
	public async Task SubgroupDropdownOffersNoneThenTheUsersSubgroupsAndSendsThePickedId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<ISchedulingGroupsController>((name, _) =>
			name == nameof(ISchedulingGroupsController.GetSubgroups)
				? Task.FromResult(new[] { new SchedulingGroupSettingsModel { Id = 8, Name = "Night shift" } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		int? picked = null;

		var cut = context.Render<SubgroupDropdown>(p => p.Add(x => x.UserId, 4).Add(x => x.ValueChanged, (int? v) => picked = v));

		Assert.Equal(4, Assert.Single(fake.Calls).Args[0]);
		var items = cut.FindAll("a.dropdown-item");
		Assert.Equal(["-- None --", "Night shift"], items.Select(i => i.TextContent.Trim()));
		await items[1].ClickAsync(new());
		Assert.Equal(8, picked);
	}
}
