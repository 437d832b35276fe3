using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Azure security components (part 004): the approvers picker offers the user's peers and tags by group,
/// leaving out entries whose key is not a number, and hands the picked ids to the form.</summary>
public class AzureSecurityComponentsTests
{
	[Fact]
	public async Task ApproversPickerOffersNumberedEntriesByGroupAndSendsThePickedIds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IDocController>((name, _) =>
			name == nameof(IDocController.GetGroupedAncestorsPeersTags)
				? Task.FromResult(new[] { new KeyValueGroup { GroupName = "Peers", Items = [new KeyValueUi { Key = "12", Value = "Ann" }, new KeyValueUi { Key = "team", Value = "Team tag" }] } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		int[]? picked = null;

		var cut = context.Render<ApproversPicker>(p => p.Add(x => x.UserId, 4).Add(x => x.AddGlobalAdmin, true)
			.Add(x => x.SelectedValuesChanged, (int[] v) => picked = v));
		await cut.Find(".dropdown-selector-trigger").ClickAsync(new());

		Assert.Equal(new object?[] { 4, true }, Assert.Single(fake.Calls).Args);
		Assert.Equal("Peers", cut.Find(".dropdown-selector-group-header").TextContent.Trim());
		var option = Assert.Single(cut.FindAll(".dropdown-selector-option"));
		Assert.Equal("Ann", option.TextContent.Trim());
		await option.ClickAsync(new());
		Assert.Equal([12], picked);
	}
}
