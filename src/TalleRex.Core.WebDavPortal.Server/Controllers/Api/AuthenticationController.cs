/*
 * Exposes two POST endpoints that check a login and password through the authentication manager;
 * CheckStatus also requires one of the user's cloud folders to use the expected drive letter.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Auth;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Core.WebDavPortal.Server.Controllers.Api
{
    public class AuthenticationController : BaseApiController
    {
        public AuthenticationController(IProxyProvider proxyProvider,
            ApiAuthManager authenticationService) : base(proxyProvider, authenticationService)
        {
            AuthenticationService = authenticationService;
        }

        [HttpPost]
        public async Task<IActionResult> Validate(AccountModel model)
        {
            var isValid = await AuthenticationService.ValidateAuthenticationData(model.Login, model.Password);
            // The check's result is sent as the body with status 200, whether true or false.
            return Ok(isValid);
        }

        [HttpPost]
        public async Task<IActionResult> CheckStatus(CheckStatusModel model)
        {
            var authorized = await AuthenticationService.ValidateAuthenticationData(model.Login, model.Password);
            // Bad credentials return 401 before any folders are fetched.
            if (!authorized)
                return Unauthorized();
            var userFolders = await ProxyProvider.CynedexCloudFolders.GetUserFoldersAsync(model.Login, true);
            // A user with no folders matches nothing, so All returns true and the response is 404.
            if (userFolders.All(f => f.DriveLetter != model.ExpectedDrive))
                return NotFound();
            return Ok();
        }
    }
}
