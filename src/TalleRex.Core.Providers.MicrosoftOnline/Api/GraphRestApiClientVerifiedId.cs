using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// REST API client for Microsoft Entra Verified ID.
    /// Uses client credentials (application-only) auth against the Verified ID service.
    /// Endpoints:
    ///   POST https://verifiedid.did.msidentity.com/v1.0/verifiableCredentials/createIssuanceRequest
    ///   POST https://verifiedid.did.msidentity.com/v1.0/verifiableCredentials/createPresentationRequest
    /// Scope: 3db474b9-6a0c-4840-96ac-1fceb342124f/.default
    /// </summary>
    public class GraphRestApiClientVerifiedId
    {
        private const string VerifiedIdScope = "3db474b9-6a0c-4840-96ac-1fceb342124f/.default";
        private const string CreateIssuanceRequestUrl =
            "https://verifiedid.did.msidentity.com/v1.0/verifiableCredentials/createIssuanceRequest";
        private const string CreatePresentationRequestUrl =
            "https://verifiedid.did.msidentity.com/v1.0/verifiableCredentials/createPresentationRequest";

        // Claim name that carries the photo used for face check.
        // Kept in one place so the two request builders stay in sync.
        private const string FaceCheckSourcePhotoClaimName = "photo";

        // Identifies the calling client to the wallet at issuance and presentation.
        private const string ClientName = "TalleRex";

        private readonly string _tenantId;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly IHttpClientFactory _httpClientFactory;
        private AuthorizationToken _token;

        protected RestApiCalls RestApiClient;

        public GraphRestApiClientVerifiedId(string tenantId, string clientId, string clientSecret,
             IHttpClientFactory httpClientFactory)
        {
            _tenantId = tenantId;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _httpClientFactory = httpClientFactory;
            // The token is fetched here at construction and handed to RestApiCalls; each request
            // rebuilds RestApiClient from RestToken so a refreshed token is used.
            RestApiClient = new RestApiCalls(RestToken.Token, httpClientFactory, false);
        }

        protected AuthorizationToken RestToken
        {
            get
            {
                // A cached token is reused only while its expiry lies in the future; otherwise a
                // new one is requested synchronously.
                if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now)
                {
                    return _token;
                }
                else
                {
                    _token = LoginToResourceByApp();
                }
                return _token;
            }
        }

        private AuthorizationToken LoginToResourceByApp()
        {
            // Blocks on the async token call through Task.Run so the property getter can stay
            // synchronous.
            JObject Result = Task.Run(async () => await OAuth2Utils.GetAccessTokenForApp(_tenantId,
                 VerifiedIdScope, _clientId, _clientSecret, _httpClientFactory)).Result;
            // A missing "expires_in" parses as 0, so such a token counts as expired at once and
            // the next read fetches again.
            return new AuthorizationToken()
            {
                Token = Result["access_token"]?.ToString(),
                ExpiresIn = int.Parse(Result["expires_in"]?.ToString() ?? "0", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Creates a Verified ID issuance request and returns a wallet deep link + QR code image.
        /// The callback is sent with the given API key in its "api-key" header and carries the state value.
        /// A PIN is added when a PIN code is given.
        /// </summary>
        public async Task<VerifiedIdIssuanceResult> CreateIssuanceRequestAsync(
             VerifiedIdIssuerConfig cfg,
             VerifiedIdClaims claims,
             string state,
             string callbackApiKey,
             string pinCode)
        {
            // Only non-empty claims are sent; with null claims the object stays empty and is still
            // posted.
            JObject claimsObj = new JObject();
            if (!string.IsNullOrEmpty(claims?.GivenName)) claimsObj["given_name"] = claims.GivenName;
            if (!string.IsNullOrEmpty(claims?.FamilyName)) claimsObj["family_name"] = claims.FamilyName;
            if (!string.IsNullOrEmpty(claims?.DisplayName)) claimsObj["display_name"] = claims.DisplayName;
            // The photo goes under the same claim name that presentation face check reads, so
            // issued credentials can be matched later.
            if (!string.IsNullOrEmpty(claims?.PhotoBase64Url)) claimsObj[FaceCheckSourcePhotoClaimName] = claims.PhotoBase64Url;

            // The callback carries the state so the receiver can tie the wallet result to this
            // request, and the api-key header so it can check the sender.
            JObject body = new JObject
            {
                ["includeQRCode"] = true,
                ["callback"] = new JObject
                {
                    ["url"] = cfg.CallbackUrl,
                    ["state"] = state,
                    ["headers"] = new JObject
                    {
                        ["api-key"] = callbackApiKey
                    }
                },
                ["authority"] = cfg.IssuerDid,
                ["registration"] = new JObject
                {
                    ["clientName"] = ClientName
                },
                ["type"] = cfg.CredentialType,
                ["manifest"] = cfg.ManifestUrl,
                ["claims"] = claimsObj
            };

            // A null or empty PIN sends no pin block; otherwise the length is taken from the
            // string, so "1234" gives length 4.
            if (!string.IsNullOrEmpty(pinCode))
            {
                body["pin"] = new JObject
                {
                    ["value"] = pinCode,
                    ["length"] = pinCode.Length
                };
            }

            RestApiClient = new RestApiCalls(RestToken.Token, _httpClientFactory, false);
            JObject response = await RestApiClient.PostAsync<JObject>(CreateIssuanceRequestUrl, body);

            // A null response or missing fields give null strings and an expiry of 0 rather than
            // an exception.
            return new VerifiedIdIssuanceResult
            {
                RequestId   = response?["requestId"]?.ToString(),
                Url         = response?["url"]?.ToString(),
                QrCodeDataUri = response?["qrCode"]?.ToString(),
                Expiry      = response?["expiry"]?.Value<long>() ?? 0
            };
        }

        /// <summary>
        /// Creates a Verified ID presentation request — asks a user's wallet to share
        /// a specific credential type. Returns a wallet deep link + QR code image.
        /// Face check against the photo claim is requested unless disabled in the configuration.
        /// </summary>
        public async Task<VerifiedIdPresentationResult> CreatePresentationRequestAsync(
             VerifiedIdIssuerConfig cfg,
             string state,
             string callbackApiKey,
             int matchConfidenceThreshold)
        {
            // Only credentials of the configured type from this same issuer DID are accepted, and
            // revoked ones are refused.
            JObject body = new JObject
            {
                ["includeQRCode"] = true,
                ["includeReceipt"] = false,
                ["callback"] = new JObject
                {
                    ["url"] = cfg.PresentationCallbackUrl,
                    ["state"] = state,
                    ["headers"] = new JObject
                    {
                        ["api-key"] = callbackApiKey
                    }
                },
                ["authority"] = cfg.IssuerDid,
                ["registration"] = new JObject
                {
                    ["clientName"] = ClientName
                },
                ["requestedCredentials"] = new JArray
                {
                    new JObject
                    {
                        ["type"] = cfg.CredentialType,
                        ["acceptedIssuers"] = new JArray { cfg.IssuerDid },
                        ["configuration"] = new JObject
                        {
                            ["validation"] = new JObject
                            {
                                ["allowRevoked"] = false
                            }
                        }
                    }
                }
            };
            // The faceCheck block is added after construction by walking the path just built;
            // renaming any key above breaks this cast.
            if (!cfg.DisableFaceCheck)
            {
                ((JObject)body["requestedCredentials"][0]["configuration"]["validation"])["faceCheck"] =
                    new JObject
                    {
                        ["sourcePhotoClaimName"] = FaceCheckSourcePhotoClaimName,
                        ["matchConfidenceThreshold"] = matchConfidenceThreshold
                    };
            }

            // As with issuance, a null response yields empty result fields and an expiry of 0.
            RestApiClient = new RestApiCalls(RestToken.Token, _httpClientFactory, false);
            JObject response = await RestApiClient.PostAsync<JObject>(CreatePresentationRequestUrl, body);

            return new VerifiedIdPresentationResult
            {
                RequestId   = response?["requestId"]?.ToString(),
                Url         = response?["url"]?.ToString(),
                QrCodeDataUri = response?["qrCode"]?.ToString(),
                Expiry      = response?["expiry"]?.Value<long>() ?? 0
            };
        }
    }
}
