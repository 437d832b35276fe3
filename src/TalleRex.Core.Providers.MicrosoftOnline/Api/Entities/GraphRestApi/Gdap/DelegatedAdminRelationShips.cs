/*
 * Holds one page of delegated admin relationships. NextLink stays null when the response has no
 * "@odata.nextLink".
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap
{
    public class DelegatedAdminRelationShips
    {
        [JsonProperty("value")]
        public DelegatedAdminRelationshipExt[] Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
