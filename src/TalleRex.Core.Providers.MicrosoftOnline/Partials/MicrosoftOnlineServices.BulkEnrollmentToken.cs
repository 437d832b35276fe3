using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// IMicrosoftOnlineServices.GenerateBprtToken, which Core.Server's controller (.M365BackupCustomers) calls and no partial holds:
/// a bulk enrollment token (BPRT) for the tenant, from the authorization code the portal obtained
/// (GetBprtAuthStartUrl: v1 authorize endpoint, resource urn:ms-drs:enterpriseregistration.windows.net).
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    private const string BulkEnrollmentTokenBeginUrl = "https://login.microsoftonline.com/webapp/bulkaadjtoken/begin";
    private const string BulkEnrollmentTokenPollUrl = "https://login.microsoftonline.com/webapp/bulkaadjtoken/poll";
    private const int BulkEnrollmentTokenPollAttempts = 60;

    /// <summary>
    /// Redeems the code (v1, as it was issued) for a device registration token, asks the service for a
    /// bulk enrollment package valid for expirationDays, and polls until it completes. The token is the
    /// package user's refresh token; the package user is the upn of its id token.
    /// </summary>
    public async Task<BprtTokenResult> GenerateBprtToken(OrganizationO365Settings o365Settings, string authCode, string redirectUrl, int expirationDays)
    {
        try
        {
            var tokenResponse = await OAuth2Utils.GetAccessTokenByAuthCodeV1(
                redirectUrl,
                authCode,
                TalleRexTenantApplicationClientId,
                HttpClientFactory,
                TalleRexTenantApplicationClientSecret);

            var accessToken = tokenResponse?["access_token"]?.ToString();
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new BasePanelException("Failed to obtain a device registration token from the authorization code.");
            }

            var expirationDate = DateTime.UtcNow.Date.AddDays(expirationDays);
            var packageName = $"package_{Guid.NewGuid():D}";
            var client = new RestApiCalls(accessToken, HttpClientFactory);

            var flow = await client.PostAsync<JObject>(BulkEnrollmentTokenBeginUrl, new JObject
            {
                ["pid"] = packageName,
                ["name"] = packageName,
                ["exp"] = expirationDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
            });

            for (var attempt = 0; GetBulkEnrollmentState(flow) is not ("CompleteSuccess" or "CompleteError"); attempt++)
            {
                if (attempt == BulkEnrollmentTokenPollAttempts)
                {
                    throw new BasePanelException("The bulk enrollment token was not issued in time.");
                }

                await Task.Delay(TimeSpan.FromSeconds(1));
                flow = await client.GetAsync<JObject>(
                    $"{BulkEnrollmentTokenPollUrl}?flowToken={Uri.EscapeDataString(flow?["flowToken"]?.ToString() ?? string.Empty)}");
            }

            if (GetBulkEnrollmentState(flow) == "CompleteError")
            {
                throw new BasePanelException($"The bulk enrollment token was refused: {flow["resultData"]}");
            }

            // resultData is the token response of the package user, sent as a JSON string.
            var resultData = flow["resultData"] is JValue { Type: JTokenType.String } text
                ? JObject.Parse(text.ToString())
                : flow["resultData"] as JObject;

            var token = resultData?["refresh_token"]?.ToString();
            if (string.IsNullOrEmpty(token))
            {
                throw new BasePanelException("The bulk enrollment token response carries no token.");
            }

            var result = new BprtTokenResult
            {
                Token = token,
                ExpirationDate = expirationDate,
                PackageUserUpn = ReadJwtClaim(resultData["id_token"]?.ToString(), "upn")
            };

            Log.WriteInfo($"GenerateBprtToken: token issued for {result.PackageUserUpn}, valid until {expirationDate:yyyy-MM-dd}.");
            return result;
        }
        catch (Exception e)
        {
            Log.WriteError(nameof(GenerateBprtToken), e);
            throw;
        }
    }

    private static string GetBulkEnrollmentState(JObject flow) => flow?["state"]?.ToString();

    /// <summary>A claim of a JWT's payload (unpadded base64url JSON); null when the token or claim is missing.</summary>
    private static string ReadJwtClaim(string jwt, string claim)
    {
        var parts = jwt?.Split('.');
        if (parts == null || parts.Length < 2)
        {
            return null;
        }

        var payload = parts[1].Replace('-', '+').Replace('_', '/');
        payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
        return JObject.Parse(Encoding.UTF8.GetString(System.Convert.FromBase64String(payload)))[claim]?.ToString();
    }
}
