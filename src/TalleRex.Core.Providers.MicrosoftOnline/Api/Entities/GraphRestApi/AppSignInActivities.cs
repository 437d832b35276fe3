using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of Graph beta reports/servicePrincipalSignInActivities; NextLink is null on the last page.
    /// </summary>
    public class AppSignInActivities
    {
        [JsonProperty("value")]
        public AppSignInActivityItem[] Items { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
