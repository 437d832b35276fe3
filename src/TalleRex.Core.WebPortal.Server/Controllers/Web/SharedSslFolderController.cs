/*
 * Serves shared SSL folder get, add, update and delete as POST actions under
 * api/Web/SharedSslFolder. Each action calls the WebServers proxy, and get and update map between
 * the proxy folder and UI DTOs through WebMapper. Write actions convert an error result into a
 * thrown API exception.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.WebPortal.Server.Controllers.Web
{
    [Route("api/Web/[controller]/[action]")]
    [ApiController]
    public class SharedSslFolderController : ControllerBaseExt, ISharedSslFolderController
    {
        public SharedSslFolderController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<SharedSslFolderUi?> GetSharedSslFolder(int itemId)
        {
            var folder = await Proxies.WebServers.GetSharedSSLFolderAsync(itemId);

            // A missing folder returns null to the client instead of being mapped.
            return folder == null ? null : WebMapper.ToSharedSslFolderUi(folder);
        }

        [HttpPost]
        public async Task AddSharedSslFolder(AddSharedSslFolderUi? sslFolder)
        {
            // A null body returns without calling the proxy, so the request succeeds with no
            // folder added.
            if (sslFolder == null) return;

            var result = await Proxies.WebServers.AddSharedSSLFolderAsync(sslFolder.PackageId,
                sslFolder.SslDomain, sslFolder.SiteId, sslFolder.VdirName, sslFolder.VdirPath);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task UpdateSharedSslFolder(SharedSslFolderUi? sslFolder)
        {
            var folder = WebMapper.ToSharedSSLFolder(sslFolder)!;
            // The flag is copied explicitly after mapping so the proxy object carries the client's
            // choice.
            folder.UseExistingAnonymousUserPassword = sslFolder!.UseExistingAnonymousUserPassword;
            // When the existing anonymous user password is kept, any typed password is cleared, so
            // only the flag is sent to the proxy.
            if (folder.UseExistingAnonymousUserPassword)
            {
                folder.AnonymousUserPassword = null;
            }

            var result = await Proxies.WebServers.UpdateSharedSSLFolderAsync(folder);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteSharedSslFolder(int itemId)
        {
            var result = await Proxies.WebServers.DeleteSharedSSLFolderAsync(itemId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}
