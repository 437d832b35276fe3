/*
 * Lists and deletes files inside a package through the Files proxy. Listed entries are mapped to
 * UI objects, and a delete result that ApiExceptionHelper reports as an error becomes a thrown API
 * exception.
 */
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class FileController : ControllerBaseExt, IFileController
    {
        public FileController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<SystemFileUi[]> GetFiles(int packageId, string path, bool includeFiles)
        {
            var files = await Proxies.Files.GetFilesAsync(packageId, path, includeFiles);
            // Each proxy entry is converted with WebMapper.ToSystemFileUi into the returned array.
            return files.ToArray(WebMapper.ToSystemFileUi);
        }

        [HttpPost]
        public async Task DeleteFiles(int packageId, string[] files)
        {
            var result = await Proxies.Files.DeleteFilesAsync(packageId, files);
            // Without this check a failed delete would reach the caller as an ordinary completed
            // call, since the method returns nothing.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}
