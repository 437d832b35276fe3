/*
 * Reads and writes a user's thumbnail photo by passing requests straight to
 * UserThumbnailPhotoService. Unlike the sibling controllers, it derives from plain ControllerBase
 * and takes no proxy or authorized-user provider, so any checks beyond [Authorize] sit in the
 * service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
    public class UserThumbnailPhotoController : ControllerBase, IUserThumbnailPhotoController
    {
        public UserThumbnailPhotoController(UserThumbnailPhotoService thumbnailPhotoService)
        {
            _thumbnailPhotoService = thumbnailPhotoService;
        }

        private readonly UserThumbnailPhotoService _thumbnailPhotoService;

        [HttpPost]
        public async Task<UserThumbnailPhotoUi> GetThumbnailPhoto(int orgItemId, int accountId)
        {
            var result = await _thumbnailPhotoService.GetThumbnailPhoto(orgItemId, accountId);

            return result;
        }

        [HttpPost]
        public async Task SetThumbnailPhoto(UserThumbnailPhotoUi photoUi)
        {
            // Returns no body, and any exception thrown by the service propagates to the caller.
            await _thumbnailPhotoService.SetThumbnailPhoto(photoUi);
        }
    }
}
