/*
 * Holds the Graph response for an app's assignments, with its "@odata.context" and the "value"
 * list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class AppAssignmentsResponse
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }

        [JsonProperty("value")]
        public List<AppAssignmentApi> Value { get; set; }
    }
}
