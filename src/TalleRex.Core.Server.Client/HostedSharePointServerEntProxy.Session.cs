using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// The verifyPrincipalSession option of the SharePoint site-collection calls: a principal whose token has run
/// out is refused before the call is sent (and ServiceProxy's InvalidToken event raised, so the token can be
/// renewed), as the server would refuse it.
/// </summary>
public partial class HostedSharePointServerEntProxy
{
    protected Task<ApiResponse<TOut>> SendPostRequestAsync<TOut, TIn>(Uri uri, TIn data, bool verifyPrincipalSession)
    {
        if (verifyPrincipalSession && !ServiceProxyCallOptions.PrincipalSessionInForce(JwtToken, DateTime.UtcNow))
        {
            ServiceProxy.OnInvalidToken(this, EventArgs.Empty);
            return Task.FromResult(ApiResponse<TOut>.Fail(new FailedApiResponse(new InvalidTokenException())));
        }

        return SendPostRequestAsync<TOut, TIn>(uri, data, useAuthorization: true);
    }

    protected async Task<ApiResponse> SendPostRequestAsync<TIn>(Uri uri, TIn data, bool verifyPrincipalSession)
    {
        return await SendPostRequestAsync<object, TIn>(uri, data, verifyPrincipalSession: verifyPrincipalSession);
    }
}
