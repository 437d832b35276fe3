/*
 * Turns an error response from the Partner Center REST API into a PartnerCenterRestApiException by
 * overriding the base request manager's error hook, so HandleErrorResponse never returns normally.
 * The body is first parsed as a PartnerCenterRestApiErrorResult, and only when that yields nothing
 * does the raw body text go into the message.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using Newtonsoft.Json;
using System.Net.Http.Json;

using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http
{
    public class PartnerCenterRestApiRequestManager : RestRequestManager
    {
        public PartnerCenterRestApiRequestManager(string baseUrl) : base(new Uri(baseUrl))
        {
        }

        protected override void HandleErrorResponse(HttpResponseMessage response)
        {
            var statusCode = response.StatusCode;
            PartnerCenterRestApiErrorResult? jsonError = null;
            try
            {
                // Any read or parse exception is swallowed and leaves jsonError null. An empty
                // body also deserializes to null, so both cases take the raw-text branch.
                jsonError = JsonConvert.DeserializeObject<PartnerCenterRestApiErrorResult>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception)
            {
                // ignored
            }
            
            if (jsonError != null)
            {
                // With no Description, the message falls back to the status alone, e.g. "404
                // NotFound".
                throw new PartnerCenterRestApiException((int)statusCode, jsonError.Code.ToString(), jsonError.Description ?? $"{(int)statusCode} {statusCode.ToString()}");
            }
            else
            {
                var helper = Task.Run(async () =>
                {
                    var content = await response.Content.ReadAsStringAsync();
                    return content;
                }).Result;

                throw new PartnerCenterRestApiException((int)statusCode, statusCode.ToString(), $"{(int)statusCode} {statusCode.ToString()} {helper}");
            }
        }
    }
}
