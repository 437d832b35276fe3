/*
 * Gets and caches a bearer token for Azure management REST calls, using one of two credential
 * modes chosen by the constructor. The RestToken getter returns the cached token while its
 * ExpirationDateTime is still ahead of the local clock; otherwise it calls OAuth2Utils
 * synchronously, stores a new AuthorizationToken and returns it. Any failure during that fetch is
 * rethrown as an ApplicationException that carries the original exception. GetRequiredHeaders
 * reads RestToken, so building headers can itself trigger a token refresh.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
public class AzureRestApiAuthenticator
{
    private const string AuthBaseUrl = "https://login.microsoftonline.com/";
    private const string ResourceUrl = "https://management.core.windows.net/";
    private const string Oauth2TokenApiVersion = "oauth2/token?api-version=1.0";
    private const string GrantType = "password";
    private readonly string? _cspApplicationId;
    private readonly string? _cspApplicationSecret;
    private readonly string? _refreshToken;
    private readonly string? _resourceUrl;
    private readonly string? _tenantApplicationId;
    private readonly string? _tenantApplicationSecret;
    private readonly string _tenantId = null!;
    private readonly bool _useRefreshToken;
    private readonly bool _useTenantApplicationAuth;
    private readonly IHttpClientFactory? _httpClientFactory;
    /// <summary>
    /// Token shared by all reads of RestToken; it is replaced only when it has expired or was never
    /// fetched.
    /// </summary>
    private AuthorizationToken? _token;

    /// <summary>
    /// Refresh-token mode: sets only _useRefreshToken and leaves the tenant-application fields
    /// null.
    /// </summary>
    public AzureRestApiAuthenticator(string tenantId, string cspApplicationId, string cspApplicationSecret,
        string refreshToken,
        IHttpClientFactory httpClientFactory, string? resourceUrl = null)
    {
        _tenantId = tenantId;
        _cspApplicationId = cspApplicationId;
        _cspApplicationSecret = cspApplicationSecret;
        _refreshToken = refreshToken;
        _httpClientFactory = httpClientFactory;
        _useRefreshToken = true;
        _resourceUrl = resourceUrl;
        RequestManager = new AzureRestApiRequestManager();
    }

    /// <summary>
    /// Tenant-application mode: sets only _useTenantApplicationAuth and leaves the CSP and
    /// refresh-token fields null.
    /// </summary>
    public AzureRestApiAuthenticator(string tenantId, string tenantApplicationId, string tenantApplicationSecret,
        IHttpClientFactory httpClientFactory, string? resourceUrl = null)
    {
        _tenantId = tenantId;
        _tenantApplicationId = tenantApplicationId;
        _tenantApplicationSecret = tenantApplicationSecret;
        _httpClientFactory = httpClientFactory;
        _useTenantApplicationAuth = true;
        _resourceUrl = resourceUrl;
        RequestManager = new AzureRestApiRequestManager();
    }

    protected AzureRestApiRequestManager RequestManager { get; }

    public AuthorizationToken RestToken
    {
        get
        {
            if (_token is not null && _token.ExpirationDateTime > DateTimeOffset.Now) return _token;

            try
            {
                if (_useTenantApplicationAuth)
                {
                    // Task.Run plus .Result runs the async call on the thread pool and blocks
                    // until it finishes, which keeps the property synchronous. The scope is built
                    // from the ResourceUrl constant.
                    var respToken = Task.Run(async () => await OAuth2Utils.GetAccessTokenForApp(_tenantId,
                            $"{ResourceUrl}/.default", _tenantApplicationId, _tenantApplicationSecret,
                            _httpClientFactory))
                        .Result;
                    // If expires_in is not numeric, int.Parse throws, and the catch below wraps
                    // that exception.
                    _token = new AuthorizationToken
                    {
                        Token = respToken["access_token"].ToString(),
                        ExpiresIn = int.Parse(respToken["expires_in"].ToString())
                    };
                }
                else if (_useRefreshToken)
                {
                    // A resource URL passed to the constructor takes precedence over the
                    // ResourceUrl constant.
                    var respToken = Task.Run(async () => await OAuth2Utils.GetAADTokenFromRefreshToken(_tenantId,
                            _resourceUrl ?? ResourceUrl, _cspApplicationId, _cspApplicationSecret, _refreshToken,
                            _httpClientFactory))
                        .Result;
                    // expires_on is read as an absolute Unix time in seconds and turned into a
                    // remaining lifetime. For example, an expires_on of now plus 3599 gives
                    // ExpiresIn 3599.
                    _token = new AuthorizationToken
                    {
                        Token = respToken["access_token"].ToString(),
                        ExpiresIn = (int)(long.Parse(respToken["expires_on"].ToString()) -
                                          DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                    };
                }
                else
                {
                    throw new NotSupportedException(
                        "Legacy authentication method is no longer supported. Use tenant application authentication instead.");
                }
            }
            catch (Exception exc)
            {
                var message = exc.Message;

                // Faults from .Result arrive as an AggregateException, so each inner message is
                // appended. The seed " " plus the " " before each message puts two spaces ahead of
                // the first inner message.
                if (exc is AggregateException ex)
                    message += ex.InnerExceptions.Aggregate(" ",
                        (s, exception) => s + " " + exception.Message);

                throw new ApplicationException(message, exc);
            }

            return _token;
        }
    }

    protected HeaderParameters GetRequiredHeaders()
    {
        return new HeaderParameters { { "Authorization", $"Bearer {RestToken.Token}" } };
    }
}
