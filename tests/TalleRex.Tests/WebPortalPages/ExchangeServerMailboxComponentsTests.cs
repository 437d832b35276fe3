using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server mailbox creation sections (part 061): taking an existing user takes that user's
/// location and the location's manager requirement into the new mailbox; a user without one changes nothing.</summary>
public class ExchangeServerMailboxComponentsTests
{
	[Fact]
	public async Task AnExistingUsersLocationAndItsManagerRuleGoIntoTheNewMailbox()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var bergen = new OrganizationLocationUi { Id = 6, LocationName = "Bergen", ExcludeFromManagerRequirement = true };
		var (shared, _) = ControllerFake.Create<IOrganizationSharedController>((name, _) =>
			name == nameof(IOrganizationSharedController.GetOrganizationLocationsFromDb) ? Task.FromResult(new[] { bergen }) : throw new InvalidOperationException(name));
		var (locations, fake) = ControllerFake.Create<ILocationsController>((name, _) =>
			name == nameof(ILocationsController.GetOrganizationLocation) ? Task.FromResult<OrganizationLocationUi?>(bergen) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(shared);
		context.Services.AddSingleton(locations);
		var model = new OrgUserCreationModel { Location = 5 };
		model.CreationOptions.RequireManager = true;
		var cut = context.Render<LocationSection>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 3));

		await cut.InvokeAsync(() => cut.Instance.ApplyOrganizationUser(new OrganizationUserUi()));
		Assert.Empty(fake.Calls);
		Assert.Equal(5, model.Location);

		await cut.InvokeAsync(() => cut.Instance.ApplyOrganizationUser(new OrganizationUserUi { OrganizationLocationId = 6 }));
		Assert.Equal(new object?[] { 3, 6 }, Assert.Single(fake.Calls).Args);
		Assert.Equal(6, model.Location);
		Assert.False(model.CreationOptions.RequireManager);
	}
}
