using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

#nullable enable
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class PartnerCenterRestApiClientBase : RefreshTokenAuthenticator
    {
        protected const string ResourceUrl = "https://api.partnercenter.microsoft.com";
        /// <summary>
        /// Both helpers are created lazily on first use; the api calls helper is recreated when the token changes.
        /// </summary>
        private RestRequestManager? _requestManager;
        private RestApiCalls? _restApiCalls;
        private string? _restApiCallsToken;
        protected virtual string ApiRootUrl { get; set; } = ResourceUrl;
        protected virtual string ApiVersion { get; set; } = "v1";
        protected string RootUrl => ApiRootUrl + "/" + ApiVersion;

        public PartnerCenterRestApiClientBase(string partnerId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(ResourceUrl, partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
        }

        /// <summary>
        /// The request manager to talk to the Rest API.
        /// </summary>
        protected RestRequestManager RequestManager
        {
            // A subclass that changes ApiRootUrl after this first access keeps the old root unless
            // it assigns a new manager.
            get => _requestManager ??= new PartnerCenterRestApiRequestManager(ApiRootUrl);
            set => _requestManager = value;
        }

        protected RestApiCalls RestApiCalls
        {
            // Takes the current token; a new instance is created whenever the token changes.
            get
            {
                var token = RestToken.Token;
                if (_restApiCalls == null || _restApiCallsToken != token)
                {
                    _restApiCalls = new RestApiCalls(token, HttpClientFactory, "PartnerCenterApiClient");
                    _restApiCallsToken = token;
                }
                return _restApiCalls;
            }
        }

        /// <summary>
        /// Use a uri to call the api and directly convert into an object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uri"></param>
        /// <returns></returns>
        public T GetObjectByUri<T>(string uri)
        {
            // A leading slash on uri is trimmed so "/customers" and "customers" build the same
            // address.
            return Task.Run(async () => await RestApiCalls.GetAsync<T>($"{ApiRootUrl}/{ApiVersion}/{uri.TrimStart('/')}")).Result;
        }

        /// <summary>
        /// Use a uri to call the api and directly convert into an object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uri"></param>
        /// <returns></returns>
        public async Task<T> GetObjectByUriAsync<T>(string uri)
        {
            return await RestApiCalls.GetAsync<T>($"{ApiRootUrl}/{ApiVersion}/{uri.TrimStart('/')}");
        }

        /// <summary>
        /// Use a uri to call the api and directly convert into an object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uri"></param>
        /// <returns></returns>
        public async Task<T?> GetObjectByUriOrDefaultAsync<T>(string uri) where T : class
        {
            // Returns null instead of throwing when the resource does not exist.
            return await RestApiCalls.GetOrDefaultOnNotFoundAsync<T>($"{ApiRootUrl}/{ApiVersion}/{uri.TrimStart('/')}");
        }
    }
}
