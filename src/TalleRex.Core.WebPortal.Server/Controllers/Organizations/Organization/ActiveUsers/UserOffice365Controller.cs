/*
 * Builds the Office 365 view model for one organization user: UserOffice365Service creates the
 * model, then the controller copies account flags and the organization's app-permission settings
 * onto it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

[ApiController]
[Authorize]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class UserOffice365Controller : ControllerBase, IUserOffice365Controller
{
	private readonly UserOffice365Service _userOffice365Service;
	private readonly IProxyProvider _proxy;

	public UserOffice365Controller(UserOffice365Service userOffice365Service, IProxyProvider proxy)
	{
		_userOffice365Service = userOffice365Service;
		_proxy = proxy;
	}

	[HttpPost]
	public async Task<OrgUserOffice365Model> InitUserOffice365Model(int orgItemId, int accountId)
	{
		var model = await _userOffice365Service.InitUserOffice365Model(orgItemId, accountId);
		// IsO365Account, AzureObjectId and O365WrongAccount are copied up from OrganizationUser,
		// which the service must have filled in, because it is read with no null check.
		model.IsO365Account = model.OrganizationUser.IsO365Account;
		model.AzureObjectId = model.OrganizationUser.AzureObjectId;
		model.O365WrongAccount = model.OrganizationUser.O365WrongAccount;
		// The settings are fetched by orgItemId after the service call, so the two permission
		// flags describe the organization, not the user.
		var org = await _proxy.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
		model.AppPermissionsReadOnly = org.AppPermissionsReadOnly;
		model.AppPermissionsAllowUserManagement = org.AppPermissionsAllowUserManagement;
		return model;
	}
}
