using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// Results of one servicePrincipals request without paging.
    /// </summary>
    public class ServicePrincipals
    {
        [JsonProperty("value")]
        public ServicePrincipal[] Value { get; set; }
    }
}
