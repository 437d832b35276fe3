/*
 * Base for the v1 API routes. It holds the proxy provider and the API auth manager that derived
 * constructors pass in, and subclasses can replace the auth manager.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;

[ApiController]
[Route("api/[controller]/[action]")]
public class BaseApiController : ControllerBase
{
    protected BaseApiController(IProxyProvider proxyProvider, ApiAuthManager authenticationService)
    {
        ProxyProvider = proxyProvider;
        AuthenticationService = authenticationService;
    }

    protected IProxyProvider ProxyProvider { get; }
    protected ApiAuthManager AuthenticationService { get; set; }
}
