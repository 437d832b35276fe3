/*
 * Reads and writes an organization user's Office 365 roles through the MicrosoftOnline proxy,
 * casting between the provider's O365UserRoles and the UI's O365UserRolesUi in each direction.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
	[Authorize]
	[ApiController]
	[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
	public class UserOffice365RolesController : ControllerBaseExt, IUserOffice365RolesController
	{
		/// <summary>
		/// This is the same provider the base class receives, kept here for direct use.
		/// </summary>
		private readonly IProxyProvider _proxies;

		public UserOffice365RolesController(IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser
		)
			: base(proxies, authorizedUser)
		{
			_proxies = proxies;
		}

		[HttpPost]
		public async Task<O365UserRolesUi> SetUserOffice365ModelUserRoles(int orgItemId, int accountId)
		{
			// The action runs a roles sync on the provider and returns the Value of its result
			// cast to the UI role type.
			var result = await _proxies.MicrosoftOnline.SyncUserO365RolesAsync(orgItemId, accountId);

			return (O365UserRolesUi)result.Value;
		}

		[HttpPost]
		public async Task SetUserAadRoles(int orgItemId, int accountId, O365UserRolesUi roles)
		{
			// The UI roles are cast back to the provider type before they are written.
			await _proxies.MicrosoftOnline.SetUserO365RolesAsync(orgItemId, accountId, (O365UserRoles)roles);
		}
	}
}
