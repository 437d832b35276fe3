/*
 * Submits an email threat report by handing the request to EmailThreatSubmissionFlow, which gets
 * this client as its JSON transport together with both Graph base URLs. The transport methods are
 * explicit interface implementations, so they can be reached only through IGraphJsonTransport.
 * Each one runs the async REST call on the thread pool and blocks until it finishes.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientEmailThreatSubmission : GraphRestApiClientBase, IGraphJsonTransport
{
    public GraphRestApiClientEmailThreatSubmission(string tenantId, string tenantApplicationId,
        string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId,
        tenantApplicationSecret, httpClientFactory)
    {
    }

    public EmailThreatSubmissionOutcome Submit(EmailThreatSubmissionRequest request)
    {
        // A new flow is built for each call, so a flow instance is never shared between
        // submissions.
        var flow = new EmailThreatSubmissionFlow(this, GraphUrl, GraphBetaUrl);
        return flow.Submit(request);
    }

    JObject IGraphJsonTransport.Get(string url)
    {
        return Task.Run(async () =>
            {
                return await RestApiClient.GetOrDefaultOnNotFoundAsync<JObject>(url);
            }).GetAwaiter()
            .GetResult();
    }

    JObject IGraphJsonTransport.Post(string url, JObject body)
    {
        return Task.Run(async () => { return await RestApiClient.PostAsync<JObject>(url, body); }).GetAwaiter()
            .GetResult();
    }
}
