using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared;

/// <summary>
/// The passwords of a public passwords link (the public-link page's passwords view): the list that the Enterprise
/// Server gives for the link, as PasswordsListViewController reads it (an anonymous caller, no Microsoft session).
/// </summary>
[Authorize]
[ApiController]
[Route("api/Shared/[controller]/[action]")]
public class PublicPasswordsController : ControllerBaseExt, IPublicPasswordsController
{
    public PublicPasswordsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    [AllowAnonymous]
    public async Task<PasswordsViewResponseUi> GetPasswords(string link)
    {
        var result = await Proxies.OrganizationsNoSecure.GetPasswordsListAsync(link, HttpRequestHelper.GetClientIP(Request));
        return new PasswordsViewResponseUi
        {
            Data = result.Passwords?.Select(p => new PublicPasswordGetResponseUi { Id = p.Id, Description = p.PasswordDescription, Value = p.Value }).ToList() ?? new(),
        };
    }
}
