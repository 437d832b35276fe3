using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class GraphRestApiClientBase
{
    /// <summary>
    /// Constructor for a Graph access token that was already issued: no sign-in and no consent check; both
    /// clients send this token as it is, so the client lives no longer than the token.
    /// </summary>
    public GraphRestApiClientBase(string accessToken, IHttpClientFactory httpClientFactory)
    {
        _httClientFactory = httpClientFactory;

        //RAC with default response timeout
        RestApiClient = new RestApiCalls(accessToken, _httClientFactory, false);

        //RAC with extended response timeout
        RestApiClientLongTimeout = new RestApiCalls(accessToken, _httClientFactory, true);
    }
}
