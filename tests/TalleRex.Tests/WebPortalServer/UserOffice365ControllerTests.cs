using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A user's Office 365 page: the Office 365 link, object id and wrong-account flag come from the
/// user's general settings, and the app permission flags from the organization's Office 365 settings.
/// </summary>
public class UserOffice365ControllerTests
{
	[Fact]
	public async Task The_user_flags_come_from_the_user_and_the_app_permissions_from_the_organization()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetUserGeneralSettings", new OrganizationUser { AccountName = "ann", IsO365Account = true, AzureObjectId = "oid-1", O365WrongAccount = true })
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { AppPermissionsReadOnly = true, AppPermissionsAllowUserManagement = false });
		var controller = new UserOffice365Controller(new UserOffice365Service(fakes.Provider), fakes.Provider);

		var model = await controller.InitUserOffice365Model(3, 4);

		Assert.Equal("ann", model.OrganizationUser.AccountName);
		Assert.Equal((true, "oid-1", true), (model.IsO365Account, model.AzureObjectId, model.O365WrongAccount));
		Assert.Equal((true, false), (model.AppPermissionsReadOnly, model.AppPermissionsAllowUserManagement));
		Assert.Equal([3, 4], fakes.ArgsOf("GetUserGeneralSettings"));
	}
}
