/*
 * Base for controllers that need the service proxies and the current user, adding an admin check
 * and a helper that builds URLs under the request's base path.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers;

public class ControllerBaseExt : ControllerBase
{
    protected readonly IProxyProvider Proxies;
    protected readonly AuthorizedUserProvider AuthorizedUser;

    public ControllerBaseExt(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
    {
        Proxies = proxies;
        AuthorizedUser = authorizedUser;
    }

    /// <summary>
    /// Loads the user first, then resolves its account type; only PeerPermContext.Admin yields
    /// true.
    /// </summary>
    protected async Task<bool> IsAdminAccountAsync() => 
        await AuthorizedUser.GetAccountType(await AuthorizedUser.GetUser()) == PeerPermContext.Admin;

    /// <summary>
    /// For example, PathBase "/portal" and "/users/5" give "/portal/users/5"; an empty PathBase
    /// gives "/users/5".
    /// </summary>
    protected string ToClientAppUrl(string relativeUrl) =>
        $"{Request.PathBase}/{relativeUrl.TrimStart('/')}";
}
