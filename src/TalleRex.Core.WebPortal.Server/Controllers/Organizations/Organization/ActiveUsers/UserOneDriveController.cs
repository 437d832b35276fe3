/*
 * Manages the owners of a user's OneDrive through the MicrosoftOnline proxy from the base class,
 * by listing owners as UI objects, removing one owner or setting a new one. The controller keeps
 * no state of its own, and each action is a single proxy call keyed by organization item and user
 * principal name.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
	[Authorize]
	[ApiController]
	[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
	public class UserOneDriveController : ControllerBaseExt, IUserOneDriveController
	{
		/// <summary>
		/// Everything this controller needs is stored by the base class, so nothing is assigned
		/// here.
		/// </summary>
		public UserOneDriveController(IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser
		)
			: base(proxies, authorizedUser)
		{
		}

		[HttpPost]
		public async Task<SiteUserUi[]> GetOneDriveOwners(int orgItemId, string userPrincipalName)
		{
			var result = await Proxies.MicrosoftOnline.GetOneDriveOwnersAsync(orgItemId, userPrincipalName);

			// The provider's site users are converted into UI objects with the ToSiteUserUi
			// mapping.
			return WebMapper.ToArray<SiteUser, SiteUserUi>(result, WebMapper.ToSiteUserUi);
		}

		[HttpPost]
		public async Task RemoveOneDriveOwner(int orgItemId, string userPrincipalName, string ownerIdentity)
		{
			await Proxies.MicrosoftOnline.RemoveOneDriveOwnerAsync(orgItemId, userPrincipalName, ownerIdentity);
		}

		[HttpPost]
		public async Task SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity)
		{
			// This action names its parameter itemId but passes it in the same position where the
			// other actions pass orgItemId.
			await Proxies.MicrosoftOnline.SetOneDriveNewOwnerAsync(itemId, userPrincipalName, newOwnerIdentity);
		}
	}
}
