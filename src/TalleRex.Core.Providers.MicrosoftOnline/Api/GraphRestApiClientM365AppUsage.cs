using System;
using System.Net;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Client for the Microsoft 365 app usage report, returned as raw CSV text.
    /// </summary>
    public class GraphRestApiClientM365AppUsage : GraphRestApiClientBase
    {
        public GraphRestApiClientM365AppUsage(string tenantId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory) { }

        /// <summary>
        /// Downloads CSV fromated M365 app usage info by requested period using Graph API v1.0 https://graph.microsoft.com/v1.0/reports/getM365AppUserDetail.
        /// API docs: https://learn.microsoft.com/en-us/graph/api/reportroot-getm365appuserdetail
        /// </summary>
        /// <param name="period">M365 app usage period.</param>
        public async System.Threading.Tasks.Task<string> GetM365AppUseDetailCsv(M365AppUsagePeriod period)
        {
            // The enum member name is put into the URL as the period value.
            string url = "https://graph.microsoft.com/v1.0/reports/getM365AppUserDetail(period='" + period.ToString() + "')?$format=text/csv";
            var httpResponseMessage = await this.RestApiClient.GetAsyncResponseMessage(url);
            // A 404 for any other reason falls through to the status check below and is thrown.
            if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                // If tenant does not have Microsoft 365 then the Graph API will return NotFound status code also. Return null/empty string in that case.
                // Graph API return body is in JSON format so try to deserialize it
                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.AzureSecurityApiErrorContent>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                // Message that tells tenant does not have Microsoft 365 is:
                // - error.code = "UnknownError"
                // - error.message = "Exception of unknown type occurred while processing request. ... SpfError:UnknownTenantId"
                if (
                    response != null && response.Error != null &&
                    System.String.Equals(response.Error.Code, "UnknownError", StringComparison.InvariantCultureIgnoreCase) &&
                    response.Error.Message.Contains("UnknownTenantId", StringComparison.InvariantCultureIgnoreCase)
                )
                {
                    return null;
                }
            }
            // Any status other than 200 throws, with the response body in the message. A 200
            // returns the CSV body unchanged.
            if (httpResponseMessage.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var content = await httpResponseMessage.Content.ReadAsStringAsync();
                throw new HttpRequestExceptionExt($"Unexpected error on calling API endpoint:'{url}'. Status Code:'{(int)httpResponseMessage.StatusCode}'. Message:'{content}'", null, httpResponseMessage.StatusCode);
            }
            return await httpResponseMessage.Content.ReadAsStringAsync();
        }

    }
}
