using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS collections of an active user (part 065): only the organization's active collections that the user
/// does not have yet are offered, and adding the picked one hands the user's list with it back to the page.</summary>
public class ActiveUserRdsListTests
{
	[Fact]
	public async Task OffersActiveCollectionsNotAssigned_AndAddsThePickedOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var assigned = new RdsCollectionUi { Id = 1, DisplayName = "office", CollectionStatus = RdsCollectionStatusUi.Active };
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetOrganizationRdsCollections) => Task.FromResult(new[]
			{
				assigned,
				new RdsCollectionUi { Id = 2, DisplayName = "pending", CollectionStatus = RdsCollectionStatusUi.PendingCollectionCreation },
				new RdsCollectionUi { Id = 3, DisplayName = "design", CollectionStatus = RdsCollectionStatusUi.Active },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		List<RdsCollectionUi>? handedBack = null;
		var cut = context.Render<RdsList>(p => p
			.Add(x => x.OrgItemId, 9)
			.Add(x => x.RdsCollections, new List<RdsCollectionUi> { assigned })
			.Add(x => x.RdsCollectionsChanged, (List<RdsCollectionUi> l) => handedBack = l));

		Assert.Equal(9, Assert.Single(fake.Calls).Args[0]);
		cut.Find(".dropdown-selector-trigger").Click();
		var options = cut.FindAll(".dropdown-selector-option").Select(o => o.TextContent.Trim()).ToList();
		Assert.Equal(["design"], options);

		cut.FindAll(".dropdown-selector-option").Single().Click();
		await cut.FindAll("button").First(b => b.TextContent.Contains("Button_Add")).ClickAsync(new());

		Assert.NotNull(handedBack);
		Assert.Equal([1, 3], handedBack!.Select(c => c.Id));
	}
}
