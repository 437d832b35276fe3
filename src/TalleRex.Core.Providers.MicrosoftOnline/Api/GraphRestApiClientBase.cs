using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class GraphRestApiClientBase
{
    /// <summary>
    /// Partner Center resource URL
    /// </summary>
    private const string PartnerCenterApiUrl = "https://api.partnercenter.microsoft.com";

    /// <summary>
    /// Partner center URL endpoint.
    /// </summary>
    private const string PartnerCenterUrl = "https://api.partnercenter.microsoft.com/v1";

    /// <summary>
    /// Microsoft Graph endpoint.
    /// </summary>
    protected const string GraphUrl = "https://graph.microsoft.com/v1.0";

    /// <summary>
    /// Microsoft Graph beta endpoint.
    /// </summary>
    protected const string GraphBetaUrl = "https://graph.microsoft.com/beta";

    /// <summary>
    /// Graph OAuth2 token acquisition.
    /// </summary>
    private const string GraphDefaultScope = "https://graph.microsoft.com/.default";

    /// <summary>
    ///     Prefix string for https://graph.microsoft.com/
    /// </summary>
    private const string HTTPS_GRAPH_MICROSOFT_COM = "https://graph.microsoft.com/";

    #region Private Fields

    /// <summary>
    /// Application id used for authentication
    /// </summary>
    private readonly string _applicationId;

    /// <summary>
    /// Application secret used for authentication
    /// </summary>
    private readonly string _applicationSecret;

    private readonly string _cspApplicationDisplayName;
    private readonly string _partnerId;
    private readonly string _refreshToken;

    /// <summary>
    /// TenantId
    /// </summary>
    private readonly string _tenantId;

    private AuthorizationToken _token;

    /// <summary>
    /// Required API's to be grant with GraphAPI BRILALIN consent during application onboarding
    /// </summary>
    private readonly List<string> _applicationGrants = new()
    {
        "AuditLog.Read.All", "DeviceManagementConfiguration.Read.All", "DeviceManagementManagedDevices.Read.All", "DeviceManagementManagedDevices.ReadWrite.All",
        "DeviceManagementServiceConfig.Read.All", "DeviceManagementServiceConfig.ReadWrite.All", "Directory.AccessAsUser.All", "Directory.ReadWrite.All",
        "Application.ReadWrite.All", "IdentityRiskEvent.Read.All", "IdentityRiskyUser.Read.All", "Policy.Read.All", "Policy.ReadWrite.ConditionalAccess",
        "Sites.ReadWrite.All", "User.ManageIdentities.All", "User.Read", "User.Read.All", "User.ReadWrite", "User.ReadWrite.All", "Organization.Read.All", "SecurityEvents.Read.All"
    };

    #endregion

    private RestApiCalls _restApiClient;
    private RestApiCalls _restApiClientLongTimeout;

    /// <summary>
    /// The token both clients were built with; null when the instance was given a ready token.
    /// </summary>
    private string _clientsToken;

    /// <summary>
    /// REST client with the default response timeout.
    /// </summary>
    protected RestApiCalls RestApiClient
    {
        get { RenewClientsWhenTokenChanged(); return _restApiClient; }
        set => _restApiClient = value;
    }

    /// <summary>
    /// REST client with an extended response timeout.
    /// </summary>
    protected RestApiCalls RestApiClientLongTimeout
    {
        get { RenewClientsWhenTokenChanged(); return _restApiClientLongTimeout; }
        set => _restApiClientLongTimeout = value;
    }

    protected readonly IHttpClientFactory _httClientFactory;

    public GraphRestApiClientBase(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory,
        bool consentRequired = true, bool throwExceptionWhenSetCustomerConsentFailed = false)
    {
        _httClientFactory = httpClientFactory;
        _tenantId = tenantId;
        _applicationId = cspApplicationId;
        _applicationSecret = cspApplicationSecret;
        _refreshToken = refreshToken;
        _cspApplicationDisplayName = applicationDisplayName;
        _partnerId = partnerId;

        // First login to Partner Center API to check and update (if any missing) for access to all required Tenant's "_applicationGrants" resource and permissions (apply these in customertenant does not cause any actual changes)
        if (consentRequired && !partnerId.EqualsCI(tenantId))
            SetCustomerConsentForGraphApi(throwExceptionWhenSetCustomerConsentFailed);

        // Since the token can be refreshed above, let's initialize the clients AFTER that
        InitializeClients();
    }

    /// <summary>
    /// Constructor for scenarios where tenant Graph API app registration already has consent.
    /// No Partner Center interaction or refresh token needed.
    /// </summary>
    public GraphRestApiClientBase(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
    {
        _httClientFactory = httpClientFactory;
        _tenantId = tenantId;
        _applicationId = tenantApplicationId;
        _applicationSecret = tenantApplicationSecret;
        // A null refresh token makes RestToken use the app-only sign-in.
        _refreshToken = null;

        InitializeClients();
    }

    private void InitializeClients()
    {
        _clientsToken = RestToken.Token;

        //RAC with default response timeout
        RestApiClient = new RestApiCalls(_clientsToken, _httClientFactory, false);

        //RAC with extended response timeout
        RestApiClientLongTimeout = new RestApiCalls(_clientsToken, _httClientFactory, true);
    }

    /// <summary>
    /// Reading RestToken signs in again once the token has expired; the clients are then rebuilt
    /// with the new token and keep the timeouts set on them.
    /// </summary>
    private void RenewClientsWhenTokenChanged()
    {
        if (_clientsToken == null || _clientsToken == RestToken.Token)
            return;

        var timeout = _restApiClient.Timepout;
        var longTimeout = _restApiClientLongTimeout.Timepout;
        InitializeClients();
        _restApiClient.Timepout = timeout;
        _restApiClientLongTimeout.Timepout = longTimeout;
    }

    /// <summary>
    /// API Response Token for a given service.
    /// </summary>
    protected AuthorizationToken RestToken
    {
        get
        {
            if (_token != null && _token.ExpirationDateTime > DateTimeOffset.Now)
                return _token;
            // A non-empty refresh token selects the delegated refresh-token flow; without one, the
            // app-only client credentials flow is used. A token is fetched again only once the
            // cached one has expired.
            _token = _refreshToken.IsNullOrEmpty() ? LoginToResourceByApp() : LoginToResourceByTenant();
            return _token;
        }
    }

    /// <summary>
    /// Set/Update customer consent for _applicationGrants API's
    /// Check for existing consent from customer to access these API's if the customer consent is exist continue the process or login and update the consent
    /// </summary>
    private void SetCustomerConsentForGraphApi(bool throwExceptionWhenSetCustomerConsentFailed)
    {
        try
        {
            // First attempt to login to tenant with existing Graph API Access Tokens to check the current status of Graph API permissions on client tenant
            // If this operation fails then get the refreshToken using Partner Center API and run "applicationconsents" Partner Center API query to update the current Graph API status on client tenant resource 
            try
            {
                // First login to tenant 
                var tenantResourceGraphApiTokenStatus = LoginToResourceByTenant();

                // All necessary Graph API permissions are present then skip the following update step on client tenant
                if (!string.IsNullOrEmpty(tenantResourceGraphApiTokenStatus.Scope))
                {
                    var grantedScopes = tenantResourceGraphApiTokenStatus.Scope.Split(' ')
                        .Where(x => !string.IsNullOrEmpty(x))
                        .Select(x => x.Replace(HTTPS_GRAPH_MICROSOFT_COM, "", StringComparison.InvariantCultureIgnoreCase).Trim())
                        .OrderBy(x => x).ToList();

                    // If customer already consented or even mspadmin has had elevated access to customer tenant, the Graph API permissions are there.
                    // In other words, either of them letters use to login above should be the same, and should return ALL the required permissions
                    if (!_applicationGrants.Select(x => x.Trim()).OrderBy(x => x).ToList().Except(grantedScopes, StringComparer.InvariantCultureIgnoreCase).Any())
                    {
                        // The token that proved consent is kept, so RestToken can reuse it until
                        // it expires instead of signing in again.
                        _token = tenantResourceGraphApiTokenStatus;
                        return;
                    }
                }
            }
            catch
            {
                // No-op
            }

            // Login to Partner Portal API to check and update if any consents are missing from tenant (If we are Reseller and tenant has consented already then no actual changes will happen on client tenant)
            var partnerPortalApiRefreshToken = LoginToPartnerCenter();

            var partnerPortalApiRestApi = new RestApiCalls(partnerPortalApiRefreshToken.Token, _httClientFactory, false);

            // All customer RequiredResourceAccesses need to be set in below query. 
            // (resouceAppId & applicationGrants would be same on all BRILALIN tenants since its our Microsoft Graph id's, and only "customerId" and the "applicationId" are client tenant specific.
            var content = new JObject
            {
                ["displayName"] = _cspApplicationDisplayName, // Friendly Name of the consent
                ["applicationId"] = _applicationId, // Application Id of the App, as registered in Azure AD.
                ["applicationGrants"] = new JArray(JObject.Parse(@"{""enterpriseApplicationId"": ""00000003-0000-0000-c000-000000000000"", ""scope"":""" + string.Join(", ", _applicationGrants.ToArray()) + @"""}"))
            };

            // Apply customers consents via Partner Portal API (If we are Reseller and tenant has consented already then no actual changes will happen on client tenant)
            try
            {
                // Backend Optimization, check if it needs another REST API connection attempt, since first attempt may fail due to interval backend processes
                ApplyCustomerConsents(partnerPortalApiRestApi, content);
            }
            catch
            {
                // Some calls fail due to an intermittent backend issue. Retry once
                ApplyCustomerConsents(partnerPortalApiRestApi, content);
            }

            // Wait few seconds to let the backend catch up
            Thread.Sleep(8000);

            // Invalidate cache on Refresh Tokens to make sure we use the latest and greatest for the checks above
            OAuth2Utils.InvalidateCacheByPrefix($"refresh_v2|{_tenantId}|{_applicationId}");
            // Both cached token families for this tenant and application are cleared, so the next
            // sign-in picks up the new consent instead of a cached token.
            OAuth2Utils.InvalidateCacheByPrefix($"aad_refresh|{_tenantId}|{_applicationId}");
        }
        catch
        {
            // Setting API permissions as a whole is not an actuall-fault state. 
            // Letting upper layers to decide if this is an issue requiring action. This is relevant for example in Invoice Agent scenarios
            if (throwExceptionWhenSetCustomerConsentFailed)
                throw;
        }
    }

    /// <summary>
    /// Deletes and then re-posts the consent so that the grant list is replaced by the current
    /// _applicationGrants and not merged.
    /// </summary>
    private void ApplyCustomerConsents(RestApiCalls client, JObject contents)
    {
        // Removing the existing consent may fail, for example when none exists; such an error is ignored.
        try
        {
            Task.Run(async () => await client.DeleteAsync($"{PartnerCenterUrl}/customers/{_tenantId}/applicationconsents/{_applicationId}")).Wait();
        }
        catch (Exception)
        {
        }

        // Unlike the delete, a failure here is not caught, so the caller's retry logic sees it.
        Task.Run(async () => await client.PostAsync($"{PartnerCenterUrl}/customers/{_tenantId}/applicationconsents", contents)).Wait();
    }

    /// <summary>
    /// Gets the login token for the Partner Center API
    /// </summary>
    public AuthorizationToken LoginToPartnerCenter()
    {
        // Partner Center answers with "expires_on" where the Graph sign-ins read "expires_in"; a
        // missing value yields 0.
        var loginDetails = Task.Run(async () =>
            await OAuth2Utils.GetAADTokenFromRefreshToken(_partnerId, PartnerCenterApiUrl, _applicationId, _applicationSecret, _refreshToken, _httClientFactory)).Result;

        return new AuthorizationToken
        {
            Token = loginDetails["access_token"]?.ToString(),
            ExpiresIn = int.Parse(loginDetails["expires_on"]?.ToString() ?? "0", CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// Gets token to resource using tenantId
    /// </summary>
    public AuthorizationToken LoginToResourceByTenant()
    {
        var loginDetails = Task.Run(async () =>
            await OAuth2Utils.GetAccessTokenByRefreshToken(_tenantId, GraphDefaultScope, _applicationId, _applicationSecret, _refreshToken, _httClientFactory)).Result;

        return new AuthorizationToken
        {
            Token = loginDetails["access_token"]?.ToString(),
            ExpiresIn = int.Parse(loginDetails["expires_in"]?.ToString() ?? "0", CultureInfo.InvariantCulture),
            Scope = loginDetails["scope"] == null ? string.Empty : loginDetails["scope"].ToString()
        };
    }

    public AuthorizationToken LoginToResourceByApp()
    {
        var loginDetails = Task.Run(async () =>
            await OAuth2Utils.GetAccessTokenForApp(_tenantId, GraphDefaultScope, _applicationId, _applicationSecret, _httClientFactory)).Result;

        return new AuthorizationToken
        {
            Token = loginDetails["access_token"]?.ToString(),
            ExpiresIn = int.Parse(loginDetails["expires_in"]?.ToString() ?? "0", CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// Follows NextLink until it is blank and gathers every page's Items into the first response.
    /// TResponse must have an Items property of type TItem[] and a string NextLink property, found
    /// by reflection.
    /// </summary>
    protected TResponse GetPaginatedResults<TResponse, TItem>(string url) where TResponse : class, new() where TItem : class
    {
        var response = Task.Run(async () => await RestApiClient.GetAsync<TResponse>(url)).Result;

        // A null first page is returned as null rather than as an empty result.
        if (response == null)
            return response;

        var responseType = typeof(TResponse);

        var itemsProp = responseType.GetProperty("Items");
        var nextLinkProp = responseType.GetProperty("NextLink");

        if (itemsProp == null || nextLinkProp == null)
            throw new ArgumentException("Response type must have Items and NextLink properties");

        var allItems = new List<TItem>();

        var currentItems = (TItem[])itemsProp.GetValue(response);
        if (currentItems != null && currentItems.Length > 0)
            allItems.AddRange(currentItems);

        var nextLink = (string)nextLinkProp.GetValue(response);

        while (!string.IsNullOrWhiteSpace(nextLink))
        {
            var nextResponse = Task.Run(async () => await RestApiClient.GetAsync<TResponse>(nextLink)).Result;

            // A null page stops paging early; the items gathered so far are still returned.
            if (nextResponse == null)
                break;

            currentItems = (TItem[])itemsProp.GetValue(nextResponse);
            if (currentItems != null && currentItems.Length > 0)
                allItems.AddRange(currentItems);

            nextLink = (string)nextLinkProp.GetValue(nextResponse);
        }

        // Only Items is overwritten; NextLink on the returned object still holds the first page's
        // link.
        itemsProp.SetValue(response, allItems.ToArray());

        return response;
    }
}
