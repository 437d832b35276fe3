using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.OrganizationServiceLevelPolicy;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Organization service levels (016), the add/edit page: without an id it adds the level, and a plain Save
/// then moves to the edit address of the new id in place of the add entry, so a later save updates it.</summary>
public class OrganizationServiceLevelEditTests
{
	[Fact]
	public async Task SavingANewLevel_AddsIt_AndReplacesTheAddressWithItsEditAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (levels, fake) = ControllerFake.Create<IOrganizationServiceLevelsController>((name, _) =>
			name == nameof(IOrganizationServiceLevelsController.AddOrganizationServiceLevel) ? Task.FromResult(15) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(levels);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/settings/policies/hosted-organization-service-levels-policy/add");

		var cut = context.Render<Edit>();
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("input").Change("Gold support");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveChanges").ClickAsync(new());

		var added = Assert.IsType<OrganizationServiceLevelUi>(Assert.Single(fake.Calls, c => c.Name == nameof(IOrganizationServiceLevelsController.AddOrganizationServiceLevel)).Args[0]);
		Assert.Equal("Gold support", added.Name);
		Assert.Contains("id=15", navigation.Uri);
		Assert.True(navigation.History.First().Options.ReplaceHistoryEntry);
	}
}
