/*
 * Passes an image from the HTML editor to the Gallery proxy and returns the proxy's string result
 * unchanged.
 */
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    
    [Authorize]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class HtmlEditorUploadController : ControllerBaseExt, IHtmlEditorUploadController
    {
        public HtmlEditorUploadController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        /// <summary>
        /// The user id, the optional organization item id and the image content are forwarded
        /// exactly as received.
        /// </summary>
        public async Task<string> UploadImage(int userId, int? orgItemId, string imageContent)
        {
            var uploadImageResult = await Proxies.Gallery.UploadEditorImageAsync(userId, orgItemId, imageContent);
            return uploadImageResult;
        }
    }
}
