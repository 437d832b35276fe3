/*
 * Holds one page of GDAP access assignments. NextLink carries the "@odata.nextLink" URL of the
 * following page and stays null when no further page is reported.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap
{
    public class AccessAssignments
    {
        [JsonProperty("value")]
        public AccessAssignmentExt[] Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
