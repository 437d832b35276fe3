using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The settings catalog policies (Graph beta deviceManagement/configurationPolicies).
    /// </summary>
    public class GraphIntuneDevicesSettingsProfiles : RestApiErrorModel
    {
        [JsonProperty("value")]
        public List<IntuneDevicesProfile> Value { get; set; }
    }
}
