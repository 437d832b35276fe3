/*
 * Carries HTTP failure details for a Graph call; ErrorHeaders starts as an empty dictionary, so it
 * is not null by default.
 */
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class RestApiErrorModel
    {
        public bool HasErrors { get; set; }
        public string Url { get; set; }
        public Dictionary<string, string> ErrorHeaders { get; set; } = [];
        public HttpStatusCode ErrorStatusCode { get; set; }
        public string? ErrorResponseContent { get; set; }
    }
}
