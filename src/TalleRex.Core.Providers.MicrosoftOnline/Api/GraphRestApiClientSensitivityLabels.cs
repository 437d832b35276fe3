using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientSensitivityLabels : GraphRestApiClientBase
{
    #region constructors
    /// <summary>
    /// Graph API, delegated access first time setup
    /// </summary>
    /// <param name="partnerId">Microsoft Partner Id</param>
    /// <param name="tenantId">Can be a domain e.g. 'contoso.com' or a guid/string ID e.g. '00000000-0000-0000-0000-000000000000'</param>
    /// <param name="cspApplicationId">The Azure AD/Partner Center application client/app id with CSP Permissions</param>
    /// <param name="cspApplicationSecret">The Azure AD/Partner Center application client/app secret with CSP Permissions</param>
    /// <param name="refreshToken">The refresh_token from the first initial setup authorization delegation. /GDAPChallengePart2</param>
    /// <param name="httpClientFactory">The http client factory</param>
    public GraphRestApiClientSensitivityLabels(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken,
    IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, true, false)
    {
    }
    /// <summary>
    /// Graph API, Tenant Application Id and Secret access
    /// </summary>
    /// <param name="tenantId">Can be a domain e.g. 'contoso.com' or a guid/string ID e.g. '00000000-0000-0000-0000-000000000000'</param>
    /// <param name="tenantApplicationId">The Azure AD application client/app id with Graph/AAD Permissions</param>
    /// <param name="tenantApplicationSecret">The Azure AD application client/app secret with Graph/AAD Permissions</param>
    /// <param name="httpClientFactory">The http client factory</param>
    public GraphRestApiClientSensitivityLabels(string tenantId, string tenantApplicationId, string tenantApplicationSecret,IHttpClientFactory httpClientFactory)
        : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }
    #endregion constructors

    /// <summary>
    /// Uses the beta endpoint.
    /// </summary>
    public async Task<List<GraphSensitivityLabel>> GetSensitivityLabelsAsync()
    {
        var requestUri = "https://graph.microsoft.com/beta/security/informationProtection/sensitivityLabels";
        var result = await RestApiClient.GetAsync<GraphSensitivityLabelsResponse>(requestUri);
        // A null response gives an empty list, so callers never get null.
        return result?.Value ?? new List<GraphSensitivityLabel>();
    }
}
