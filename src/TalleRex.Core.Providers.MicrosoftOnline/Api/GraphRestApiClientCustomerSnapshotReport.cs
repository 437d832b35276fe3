/*
 * Reads Microsoft Secure Score data from the Graph v1.0 security API for a customer snapshot
 * report. One constructor takes partner and CSP credentials with a refresh token and passes two
 * fixed flags to the base. The other takes direct tenant application credentials. Unlike the other
 * clients, these methods are asynchronous and return the awaited RestApiClient task.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.CustomerSnapshotReport;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientCustomerSnapshotReport : GraphRestApiClientBase
    {
        public GraphRestApiClientCustomerSnapshotReport(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, true, false)
        {
        }

        public GraphRestApiClientCustomerSnapshotReport(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// A null topCount requests the default page; a value such as 5 produces
        /// secureScores?$top=5.
        /// </summary>
        public async Task<CustomerSnapshotReportSecureScores> ListSecureScores(int? topCount)
        {
            var url = "https://graph.microsoft.com/v1.0/security/secureScores";
            if (topCount != null)
            {
                url = $"{url}?$top={topCount.Value}";
            }
            
            return await RestApiClient.GetAsyncWithErrorContent<CustomerSnapshotReportSecureScores>(url);
        }
        
        public async Task<CustomerSnapshotReportControlProfiles> ListControlProfiles()
        {
            var url = "https://graph.microsoft.com/v1.0/security/secureScoreControlProfiles";
            return await RestApiClient.GetAsyncWithErrorContent<CustomerSnapshotReportControlProfiles>(url);
        }

        /// <summary>
        /// controlName becomes a path segment unescaped, so it must already be a valid control
        /// profile id.
        /// </summary>
        public async Task<CustomerSnapshotReportControlProfile> GetControlProfile(string controlName)
        {
            var url = $"https://graph.microsoft.com/v1.0/security/secureScoreControlProfiles/{controlName}";
            return await RestApiClient.GetAsyncWithErrorContent<CustomerSnapshotReportControlProfile>(url);
        }
    }
}
