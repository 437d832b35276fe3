using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The company section of a new Exchange Server mailbox (part 061): a location takes its office name and
/// manager rule into the mailbox; its manager replaces no chosen one at once, but replaces another chosen manager only
/// once the user confirms it. An existing user's unset (minimum) dates come over empty.</summary>
public class ExchangeServerMailboxCompanyInfoSectionTests
{
	[Fact]
	public async Task ALocationsManagerReplacesAnotherOnlyOnceConfirmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<OrgUsersSelector>();
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, args) => name == nameof(IOrganizationSharedController.GetUserGeneralSettings)
			? Task.FromResult(new OrganizationUserUi { AccountId = (int)args[1]!, DisplayName = (int)args[1]! == 9 ? "Nina" : "Olav" })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IActiveUsersCreateController>((name, _) => name == nameof(IActiveUsersCreateController.GetOrganizationUserDates)
			? Task.FromResult(new OrgUserDates { BirthDate = DateTime.MinValue, HireDate = new DateTime(2020, 3, 1) })
			: throw new InvalidOperationException(name)).Controller);
		var model = new OrgUserCreationModel { ManagerAccountId = 4 };
		var bergen = new OrganizationLocationUi { Id = 6, LocationName = "Bergen", ManagerAccountId = 9 };

		var cut = context.Render<CompanyInfoSection>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 3));
		await cut.InvokeAsync(() => cut.Instance.ApplyLocation(bergen));

		Assert.Equal((4, "Bergen", true), (model.ManagerAccountId, model.Office, model.CreationOptions.RequireManager));
		await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button_Confirm")).Click());
		Assert.Equal(9, model.ManagerAccountId);

		model.ManagerAccountId = 0;
		await cut.InvokeAsync(() => cut.Instance.ApplyLocation(bergen));
		Assert.Equal(9, model.ManagerAccountId);

		await cut.InvokeAsync(() => cut.Instance.ApplyOrganizationUser(new OrganizationUserUi { AccountId = 11, Office = "Oslo" }));
		Assert.Equal(("Oslo", (DateTime?)null, (DateTime?)new DateTime(2020, 3, 1)), (model.Office, model.BirthDate, model.HireDate));
	}
}
