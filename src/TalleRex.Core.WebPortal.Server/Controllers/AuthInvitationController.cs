/*
 * Forwards invitation link-code requests to the Auth proxy together with the caller's IP and the
 * recaptcha token. When the proxy asks for a recaptcha, it returns a result carrying only that
 * flag. Otherwise it turns error results into API exceptions, and on success it maps the result to
 * its UI shape.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
public class AuthInvitationController : ControllerBase, IAuthInvitationController
{
    private readonly IProxyProvider _proxies;
    
    public AuthInvitationController(IProxyProvider proxies)
    {
        _proxies = proxies;
    }
    
    [HttpPost]
    public async Task<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha)
    {
        var result = await _proxies.Auth.GetInviteUserPasswordPolicyByLinkCodeAsync(linkCode, recaptcha, HttpRequestHelper.GetClientIP(this));
        // When a recaptcha is required, the proxy's inner Result is not examined and no policy
        // data reaches the client.
        if (result.IsRecaptchaRequired)
            return new AuthResultBaseUi<InviteUserPasswordPolicyResultUi>
            {
                IsRecaptchaRequired = true,
            };
        
        // Only negative error codes count as failures here; zero or positive codes fall through to
        // the mapping below.
        if (result?.Result != null && result.Result.ErrorCode < 0)
            throw ApiExceptionHelper.CreateApiException(result.Result.ErrorCode);
        
        // The outer result and its inner Result are both converted, the latter through
        // ToInviteUserPasswordPolicyResultUi.
        return result!.ToAuthResultBaseUi(x => x.ToInviteUserPasswordPolicyResultUi());
    }
    
    [HttpPost]
    public async Task<AuthRecaptchaResultUi> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha)
    {
        var result = await _proxies.Auth.ChangePasswordByLinkCodeAsync(linkCode, password, recaptcha, HttpRequestHelper.GetClientIP(this));
        if (result.IsRecaptchaRequired)
            return new AuthRecaptchaResultUi
            {
                IsRecaptchaRequired = true,
            };

        // Unlike the policy lookup, this delegates the error test to IsError instead of checking
        // for a negative code.
        if (ApiExceptionHelper.IsError(result.Result))
            throw ApiExceptionHelper.CreateApiException(result.Result);

        return new AuthRecaptchaResultUi
        {
            IsRecaptchaRequired = false,
        };
    }
}
