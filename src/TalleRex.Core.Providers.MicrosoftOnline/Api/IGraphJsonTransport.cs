using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// JSON body GET/POST for Microsoft Graph.
    /// </summary>
    public interface IGraphJsonTransport
    {
        /// <summary>
        /// Returns the response body parsed as a JSON object.
        /// </summary>
        JObject Get(string url);
        JObject Post(string url, JObject body);
    }
}
